/*
 * Implements a knob puzzle. Init collects the child knobs and zeroes one counter per knob; each
 * press then rotates a knob 45° and passes every counter to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using EscapeSystem;

public class SpeakerVolume : MonoBehaviour {
    public bool IsAnswer { get; set; }

    StageExtension.PushedKeyCheck OnPushedKeyCheck;

    List<UpObjEvent> knobs = new List<UpObjEvent>();
    List<int> pushkeys = new List<int>();

    public void Init(StageExtension.PushedKeyCheck callback) {
        OnPushedKeyCheck = callback;
        // The number of knobs found here sets the number of counters added below.
        knobs = transform.GetAllChildren<UpObjEvent>(true);

        for(int i = 0; i < knobs.Count; i++) {
            pushkeys.Add(0);
        }
    }


    public void OnKnob(UpObjEvent knob) {
        // After IsAnswer is set, presses are ignored.
        if(IsAnswer) {
            return;
        }
        StartCoroutine(IRotation(knob));
    }

    IEnumerator IRotation(UpObjEvent knob) {
        if (AudioController.Instance != null) {
            AudioController.Play("btn");
        }
        // Collision is switched off during the 0.2 s turn, so a knob cannot be pressed twice at
        // once.
        knob.IsColl = false;
        int index = 0;
        // The knob's name is its counter index; a name that does not parse leaves index 0.
        int.TryParse(knob.Name, out index);

		// Counts from 0 to 7 and wraps to 0, so eight turns of 45° bring the knob back to its
		// start angle.
		pushkeys[index] = pushkeys[index] < 7 ? pushkeys[index] + 1 : 0;
        float starttime = Time.realtimeSinceStartup;
        float diff = (Time.realtimeSinceStartup - starttime);
        const float interval = 0.2f;

		Vector3 target = knob.LocalRotation.eulerAngles;
		target.z = target.z - 45;
		while (diff <= interval) {
            knob.LocalRotation = Quaternion.Lerp(knob.LocalRotation, Quaternion.Euler(target), diff / interval);
            yield return null;
            diff = (Time.realtimeSinceStartup - starttime);
        }
        // Snaps to the exact target angle, since the loop can end short of it.
        knob.LocalRotation = Quaternion.Euler(target);
        knob.IsColl = true;
        if (OnPushedKeyCheck != null) {
            OnPushedKeyCheck(pushkeys);
        }
    }
}
