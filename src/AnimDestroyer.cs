using UnityEngine;

public class AnimDestroyer : MonoBehaviour {
	
	public  void Awake()
	{
	}
	
	public void startTimer(float time, bool doShrink)
	{
	}
	
	private void Update()
	{
	}
	
	public void DestroyGO()
	{
		// Removes the whole GameObject, not just this component, at the end of the frame.
		UnityEngine.Object.Destroy(gameObject);
	}
}
