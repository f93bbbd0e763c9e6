/*
 * Pooled effect object that animates its scale from a start size toward a target with an overshoot
 * and a decaying wobble, then returns itself to the pool. resetPoolable seeds the animation state
 * each time the object is reused, and Update advances it once per frame. The static helpers take a
 * prefab from the pool by name and place it. The object is released when the wobble completes or
 * when m_puffTime seconds have passed since the reset, whichever happens first.
 */
using UnityEngine;

public class Puff : Poolable {
	
	public float m_targetScale = 0.98f;
	public float m_startScale = 1.0f;
	public float m_Speed = 4f;
	public bool m_isSpinner = false;
	/// <summary>
	/// Lifetime in seconds counted from the last reset; once it expires, Update releases the object
	/// even if the scale animation is still running.
	/// </summary>
	public float m_puffTime = 20f;
	public Renderer subObjectRenderer;
	public bool m_doesScale = true;
	public bool m_rough = true;
	
	void Update () {
		if (Time.time > _endTime)
			PoolManager.unMake(gameObject);
		else if (m_doesScale){
			if (m_isSpinner){
				
				_outScale += (2.0f * m_startScale - _outScale) * Time.deltaTime;
				transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + Time.deltaTime, 0);
			}
			
			if (!_finished)
			{
				if (!_ticked)
				{
					// The counter is in degrees per frame, not per second, so the first phase
					// lasts about 90 / m_Speed frames; with m_Speed 4 it passes 90 after 23
					// frames.
					_counter += m_Speed;		
					if (_counter > 90f){
						_ticked = true;
						_counter = 90f;
						_velo = 10f * m_Speed;
					}
				
					// Eases from the start size to the target as the cosine falls from 1 to 0;
					// with start 1.0 and target 0.98, the distance is -0.02, so counter 0 gives
					// 0.98 + 0.02 = 1.0.
					_outScale = m_targetScale - Mathf.Cos(_counter * Mathf.Deg2Rad) * _initialDistance;
				}else{
					_counter += m_Speed * 2f;
					_velo *= 0.94f;
					// Degrees 90 to 450 cover one full cosine cycle around the target; the
					// amplitude shrinks by 0.94 each frame and _sign picks which way the first
					// swing goes.
					_outScale = m_targetScale + Mathf.Cos(_counter * Mathf.Deg2Rad) * _velo * _sign;
					
					if (_counter >= 450f){
						_counter = 450f;
						_finished = true;
					}
				}
				
				// The 0.01 factor means a scale value of 1 gives a localScale of 0.01.
				transform.localScale = Vector3.one * _outScale * 0.01f; 
			}else
				PoolManager.unMake(gameObject);
		}
	}
	
	private float _initialDistance;
	private float _counter = 0;
	private int _sign = 1;
	private bool _finished = false;
	private float _velo = 1f;
	private bool _ticked = false;
	private float _outScale = 1f;
	private float _endTime;
	
	
	public override void resetPoolable ()
	{
		base.resetPoolable ();
		
		_outScale = m_startScale;
		transform.localScale = Vector3.one * _outScale * 0.01f; 
		
		_endTime = Time.time + m_puffTime;
		
		transform.eulerAngles = new Vector3(0f, Random.value * 360f, 0f);
		
		_velo = 0f;
		_counter = 0;
		// A negative distance means shrinking; m_rough keeps the swing direction in line with the
		// change, and otherwise it is reversed.
		_initialDistance = m_targetScale - m_startScale;
		if (_initialDistance < 0)
			_sign = -1;
		else
			_sign = 1;
		
		if (!m_rough)
			_sign *= -1;
		
		_ticked = false;
		_finished = false;
	}
	
	static private float rVal()
	{
		// Returns a random offset in the range -0.62 to 0.62.
		return (Random.value - 0.5f) * 1.24f;
	}
	
	static private Vector3 rVec()
	{
		return new Vector3(rVal(), rVal(), rVal());
	}
	
	
	static public void makeManyPuffs(Vector3 inPos)
	{
		for (int i = 0; i < 4; i++){
			
			makePuff(inPos + rVec());
		}
	}
	
	static public void makePuff(Vector3 inPos){
		GameObject g = PoolManager.make("puff_sphere");
		g.transform.position = inPos;
		Puff p = g.GetComponent<Puff>();
		p.doPuff(inPos);
	}
	
	static public void makeSphere(Vector3 inPos, Vector3 inRotation){
		GameObject g = PoolManager.make("puff_sphere");
		g.transform.position = inPos;
		g.transform.localEulerAngles = inRotation;
	}
	
	
	static public void makeCone(Vector3 inPos, Vector3 inRotation){
		GameObject g = PoolManager.make("puff_cone");
		g.transform.position = inPos;
		g.transform.localEulerAngles = inRotation;
	}
	
	static public void makeWide(Vector3 inPos, Vector3 inRotation){
		GameObject g = PoolManager.make("puff_wide");
		g.transform.position = inPos;
		g.transform.localEulerAngles = inRotation;
	}
	
	public void doPuff(Vector3 inPos){
		resetPoolable();
	}
}
