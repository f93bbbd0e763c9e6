/*
 * Places grass blades as particles of one legacy particle emitter, using positions held in three
 * parallel lists, and draws them only while the motorcycle is near. Start emits the required count
 * and sets a flag so that the next Update sizes and positions every particle and writes them back.
 * FixedUpdate turns the renderer on or off by squared distance to the player. halfMe halves the
 * count and takes every second stored position.
 */
using System.Collections.Generic;
using UnityEngine;

public class FastGrass : MonoBehaviour
{
	public const int MAX_GRASS = 5000;

	public float sizeX = 0.5f;
	public float sizeY = 0.5f;
	public bool noRandom;
	public float offsetX;
	public float offsetY;
	public float m_GrassSize = 0.5f;
	public List<float>xPositions = new List<float>();
	public List<float>yPositions = new List<float>();
	public List<float>zPositions = new List<float>();
	public Material[] myMaterial;

	public bool m_UseLocalPosition;


	/// <summary>
	/// Number of stored positions to emit; with halfMe only half of them become particles.
	/// </summary>
	public int packedGrassCount;

	bool halfMe;
	
	int _currentGrassCount;
	bool _canInitialise;
	ParticleEmitter _emitter;
	ParticleRenderer _renderer;
	Particle[] _particles;
	

	float xPos;
	float yPos;
	float zPos;
	
	void Start() {
		_emitter = gameObject.GetComponent<ParticleEmitter>();
		_renderer = gameObject.GetComponent<ParticleRenderer>();
		_particles = particleEmitter.particles;



		_currentGrassCount = packedGrassCount;
		
		// Integer division rounds down, e.g. 7 becomes 3 particles.
		if (halfMe)
			_currentGrassCount /= 2;

		_emitter.maxEmission = _currentGrassCount;
		_emitter.minEmission = _currentGrassCount;

		_emitter.enabled = true;
		_emitter.Emit(_currentGrassCount);

		_renderer.enabled = true;
		_canInitialise = true;
	}

	bool lastClose;
	void FixedUpdate()
	{
		if(Motorcycle_Controller.self != null && Motorcycle_Controller.goodToGo){
			// Compared with sqrMagnitude, so this threshold is squared: 10000 means within 100
			// units.
			float actDistance = 10000;
			bool iamClose =false;
			float myDistance = (Motorcycle_Controller.self.transform.position - transform.position).sqrMagnitude;
			if (myDistance < actDistance)
			{
				iamClose = true;
			}
			else
			{
				iamClose = false;
			}
			
			if (_renderer.enabled != iamClose)
			{
				_renderer.enabled = iamClose;
			}
			
				if(iamClose && !_canInitialise)
				{
					// After setup, UV tiles are reapplied only when the renderer has none.
					if(_renderer.uvTiles.Length <= 0)
						updateOffsets();
				}
			
			lastClose = iamClose;
		}



	}

	void Reset() {
		if (_particles != null)
			updateOffsets();
	}

	void updateOffsets()
	{
	
		// Every particle gets the same UV rectangle, so all blades show one tile of the texture.
		Rect[] rects = new Rect[_particles.Length];
		for (int i = 0; i < _particles.Length; i++)	{
			rects[i] = new Rect(offsetX, offsetY, sizeX, sizeY);
		}
		_renderer.uvTiles = rects;
	}

	void Update() {
		if(_canInitialise) {
			_canInitialise = false;

			_particles = particleEmitter.particles;

			for (int i = 0; i < _particles.Length; i++) {
				int index = i;
				// Doubling samples positions 0, 2, 4 and so on, so the lists must hold at least
				// twice the halved count minus one entry.
				if(halfMe){
					index *=2;
				}
				xPos = xPositions[index];
				yPos = yPositions[index];
				zPos = zPositions[index];
				
				
				// Size ranges from m_GrassSize up to 1.5 times it, e.g. 0.5 to 0.75, and the blade
				// is lifted by half its size; noRandom fixes the maximum size with no lift.
				float sizeModify = m_GrassSize + Random.value * m_GrassSize * 0.5F;
				float heightModify = sizeModify * 0.5f;

				if( noRandom ){
					sizeModify = m_GrassSize + m_GrassSize * 0.5F;
					heightModify = 0.0f;
				}
				
				_particles[i].size = sizeModify;
				
				_particles[i].position = new Vector3(xPos,yPos + heightModify,zPos);

				if (m_UseLocalPosition)
					_particles[i].position += transform.position;
			}
			
			updateOffsets();
			 
			//Write it all back into the emitter.
			_emitter.particles = _particles;
		}

	}
}
