/*
 * Rewinds every clip of the attached Animation to a normalized offset at a set speed, holds it
 * stopped, then plays it once delay seconds pass.
 */
using UnityEngine;

public class AnimationOffsetter : MonoBehaviour {
	public float delay, offset;
	public float timescale = 1f;
	bool doing = false;
	float startTime;
	
	void Start () {
		Do();
	}
	
	public void Do () {
		doing = true;
		startTime = Time.time;
		foreach (AnimationState animState in animation){
			animState.normalizedTime = offset;
			animState.speed = timescale;
		}
		animation.Stop();
	}
	
	void Update () {
		if (doing) {
			if (Time.time >= startTime+delay) {
				animation.Play();
				doing = false;
			}
		}
	}
}
