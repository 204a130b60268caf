using UnityEngine;
using Valdavio;
using P31RestKit;

[AddComponentMenu("Gui/Connect Dialog")]
public class AppStoreConnectionDialog : BaseDialog
{

}
