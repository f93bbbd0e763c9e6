/*
 * Pooled particle effect that pre-simulates 1.4 seconds and plays on its first fixed update after
 * a reset, then returns itself to the pool 8 seconds later.
 */
using UnityEngine;

public class SparkleStar : Poolable {

	private float startTime;
	private bool needToGetTime = true;

	void FixedUpdate(){
		if (needToGetTime)
		{
			startTime = Time.time;
			needToGetTime = false;
			particleSystem.Simulate(1.4f);
			particleSystem.Play();
		}
		if (Time.time > startTime + 8.0f)
		{
			PoolManager.unMake(gameObject);
		}
	}
	
	public override void resetPoolable ()
	{
		base.resetPoolable ();
		particleSystem.Stop();
		needToGetTime = true;
	}
}
