/*
 * Dialog type that adds nothing to BaseDialog beyond its own component menu entry.
 */
using UnityEngine;

[AddComponentMenu("Gui/Connect Dialog")]
public class AppStoreConnectionDialog : BaseDialog
{

}
