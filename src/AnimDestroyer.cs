using UnityEngine;

public class AnimDestroyer : MonoBehaviour {
	
	Vector3 initScale;
	float startTime;
	float duration;
	bool shrinking;
	
	public  void Awake()
	{
		initScale = transform.localScale;
	}
	
	/// <summary>
	/// Destroys the object after time seconds, shrinking it to nothing over that time when
	/// doShrink.
	/// </summary>
	public void startTimer(float time, bool doShrink)
	{
		startTime = Time.time;
		duration = time;
		shrinking = doShrink;
		Invoke("DestroyGO", time);
	}
	
	private void Update()
	{
		if (shrinking) transform.localScale = Vector3.Lerp(initScale, Vector3.zero, (Time.time - startTime) / duration);
	}
	
	public void DestroyGO()
	{
		// Removes the whole GameObject, not just this component, at the end of the frame.
		UnityEngine.Object.Destroy(gameObject);
	}
}
