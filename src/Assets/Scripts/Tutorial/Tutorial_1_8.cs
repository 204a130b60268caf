/*
 * Hides the tutorial object the first time the linked Switcher is clicked, unsubscribing so it
 * reacts only once.
 */
using UnityEngine;

public class Tutorial_1_8 : MonoBehaviour
{
    public Switcher mToManaged;

    private void Start()
    {
        mToManaged.mClicked += Clicked;
    }

    private void Clicked()
    {
        mToManaged.mClicked -= Clicked;
        gameObject.SetActiveRecursively(false);
    }
}
