/*
 * Loops a hand animation by restarting it whenever it stops, and hides the tutorial object on the
 * first tap. Nothing happens while time runs below half speed.
 */
using UnityEngine;

public class Tutorial_2_10 : MonoBehaviour
{
    public Animation mHandAnimation;

    private void Start()
    {
        if (mHandAnimation != null)
        {
            mHandAnimation.Play();
        }
    }

    public void OnGUI()
    {
        if (Time.timeScale < 0.5f)
            return;

        if (mHandAnimation != null && !mHandAnimation.isPlaying)
        {
            Start();
        }

        if (Event.current.type == EventType.MouseDown && mHandAnimation != null)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
