/*
 * A Switchable door that plays an On or Off animation to match its state, and passes switches and
 * resets on to the doors in mDoors.
 */
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("Functionl Items/Switchable Items/Door")]
[RequireComponent(typeof(Animation))]
public class Door : Switchable {

    private Animation mAnimation;

    public List<Door> mDoors = new List<Door>();

    private void Start() {
        mAnimation = this.gameObject.animation;
        if (mAnimation != null && mCurState)
            mAnimation.Play("On");
    }

    /// <summary>
    /// Запускает анимацию без отправки сообщения для открытия дверей.
    /// </summary>
    public void SwitchOnly() {        
        base.Switch(!mCurState);
        if (mAnimation != null && mCurState) {            
            mAnimation.Play("On");
        }
        if (mAnimation != null && !mCurState) {            
            mAnimation.Play("Off");
        }
    }

    /// <summary>
    /// The door toggles its own state whatever _on is, and each linked door toggles through
    /// SwitchOnly, which does not pass the switch further, so links reach only one level.
    /// </summary>
    public override void Switch(bool _on) {
        SwitchOnly();

        foreach(var tempDoor in mDoors)
        {
            if (tempDoor != null)
            {
                tempDoor.SwitchOnly();
            }
        }
    }

    /// <summary>
    /// Set state specified by Default state. Play animation without sending switch message.
    /// </summary>
    public override void SetDefaultState() {
        // The early return also stops the recursive reset below from cycling when doors list each
        // other.
        if (mCurState == mDefaultState) {
            return;
        }

        base.SetDefaultState();

        if (mAnimation != null && mCurState) {
            mAnimation.Play("On");
        }
        if (mAnimation != null && !mCurState) {
            mAnimation.Play("Off");
        }        

        foreach (var tempDoor in mDoors) {
            if (tempDoor != null) {
                tempDoor.SetDefaultState();
            }
        }
    }

}
