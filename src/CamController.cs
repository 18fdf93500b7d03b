/*
 * Eases the camera each frame toward a point yOffset above and targetDistanceFromTarget behind
 * target, and its angles toward targetEulerAngles, by followEase. shakeOffset is removed before
 * easing and added back after, so the vertical shake never builds up in the followed position. The
 * shake fades linearly to zero over SHAKE_TIME; flare only opens a FLARE_TIME window that
 * isFlaring reports.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
	public static readonly Vector3 SLOW_MO_EULER_ANGLES = new Vector3(15f, 0f, 0f);
	public static readonly Vector3 REGULAR_EULER_ANGLES = Vector3.zero;
	const float SHAKE_TIME = 1f;
	const float SHAKE_SPEED = 60f;
	const float FLARE_TIME = 0.1f;

	public Transform target;
	public Vector3 targetEulerAngles;
	public float targetDistanceFromTarget;
	public float followEase;
	public float yOffset = 1.5f;

	Vector3 shakeOffset;
	float shakeAmount;
	float shakeStartTime;
	float flareEndTime;

	public bool isFlaring { get { return Time.time < flareEndTime; } }

	public void SnapToPos(Vector3 position, Vector3 eulerAngles)
	{
		transform.position = position + shakeOffset;
		transform.eulerAngles = eulerAngles;
	}

	public void shake(float amount)
	{
		shakeAmount = amount;
		shakeStartTime = Time.time;
	}

	public void flare()
	{
		flareEndTime = Time.time + FLARE_TIME;
	}

	void Update()
	{
		var position = transform.position - shakeOffset;
		if (target) {
			position = Vector3.Lerp(position, target.position + Vector3.up * yOffset + Vector3.forward * -targetDistanceFromTarget, followEase);
			transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, targetEulerAngles, followEase);
		}
		// With shake(2), 0.5 s later this gives 2 × 0.5 = 1, and from 1 s on it gives 0.
		float amount = shakeAmount * Mathf.Clamp01(1f - (Time.time - shakeStartTime) / SHAKE_TIME);
		shakeOffset = Vector3.up * Mathf.Sin(Time.time * SHAKE_SPEED) * amount;
		transform.position = position + shakeOffset;
	}
}
