/*
 * Simulates circular ripples on water. AddWaveGenerator stores up to 16 ripples with magnitude,
 * start time and origin. Update drops ripples whose decaying height has reached zero.
 * GetWaveResult adds up every live ripple at a point to give a height and a normal.
 */
using UnityEngine;
using UnityEngine.Events;

class WaveGenerator {
	internal float magnitude;
	internal float time;
	internal Vector2 location;
	
	public WaveGenerator(float magnitude, float time, Vector2 location) {
		this.magnitude = magnitude;
		this.time = time;
		this.location = location;
	}
}

public class WaterManager : SingletonBehaviour<WaterManager> {
	public struct WaveResult {
		public float Height;
		public Vector3 Normal;
	}
	
	[SerializeField] private AnimationCurve _curve;

	[SerializeField] private float waveWidth = 1;
	[SerializeField] private float waveSpeed = 1;
	[SerializeField] private float decayRate = 1;

	private const int kMaxWaveGenerators = 16;

	private int _waveGeneratorCount;
	private readonly WaveGenerator[] _waveGenerators = new WaveGenerator[kMaxWaveGenerators];

	public UnityEvent OnWave = new UnityEvent();
	
	private float Height(WaveGenerator wave) {
		// Height falls linearly with age. Magnitude 2 with decayRate 1 becomes 1.5 after 0.5
		// seconds.
		return wave.magnitude - (Time.time - wave.time) * decayRate;
	}
	
	private void Update() {
		int i = 0;
		// i advances only when nothing is removed, because removal moves the last ripple into slot
		// i and that ripple still needs checking.
		while (i < _waveGeneratorCount) {
			WaveGenerator wave = _waveGenerators[i];
			if (Height(wave) <= 0) {
				RemoveWaveGenerator(i);
			} else {
				++i;
			}
		}
	}

	public WaveResult GetWaveResult(Vector2 location) {
		// Points offset by 0.1 in y (world z) and in x give two tangents. Their cross product, in
		// this order, points straight up on flat water.
		Vector2 location2 = location;
		location2.y += 0.1f;
		Vector2 location3 = location;
		location3.x += 0.1f;
		
		float height1 = 0;
		float height2 = 0;
		float height3 = 0;
		
		for (int i = 0; i < _waveGeneratorCount; ++i) {
			WaveGenerator wave = _waveGenerators[i];
			
			height1 += HeightOfWaveAtPoint(wave, location);
			height2 += HeightOfWaveAtPoint(wave, location2);
			height3 += HeightOfWaveAtPoint(wave, location3);
		}

		Vector3 point1 = new Vector3(location.x, height1, location.y);
		Vector3 point2 = new Vector3(location2.x, height2, location2.y);
		Vector3 point3 = new Vector3(location3.x, height3, location3.y);
		
		Vector3 vec1 = point2 - point1;
		Vector3 vec2 = point3 - point1;
		
		return new WaveResult {
			Height = height1,
			Normal = Vector3.Cross(vec1, vec2).normalized
		};
	}
	
	private float HeightOfWaveAtPoint(WaveGenerator wave, Vector2 location) {
		float time = Time.time - wave.time;
		float travelDist = waveSpeed * time;
		
		float dist = (wave.location - location).magnitude;
		float relDistFromWaveCenter = dist - travelDist;
		
		// Each ripple is a ring waveWidth wide, centred travelDist from its origin. Outside the
		// ring it adds nothing. Inside, the curve is sampled from 0 at the inner edge to 1 at the
		// outer edge.
		if (Mathf.Abs(relDistFromWaveCenter) > waveWidth / 2) {
			return 0;
		}
		
		return Height(wave) * _curve.Evaluate(relDistFromWaveCenter / waveWidth + 0.5f);
	}

	public void AddWaveGenerator(float magnitude, Vector2 location) {
		// When all 16 slots are full, the ripple is dropped and OnWave is not raised.
		if (_waveGeneratorCount < kMaxWaveGenerators) {
			_waveGenerators[_waveGeneratorCount++] = new WaveGenerator(magnitude, Time.time, location);
			OnWave.Invoke();
		}
	}

	private void RemoveWaveGenerator(int index) {
		if (index == _waveGeneratorCount - 1) {
			_waveGeneratorCount--;
		} else if (index < _waveGeneratorCount - 1 && index >= 0) {
			// The last live ripple fills the gap and the count shrinks. Out-of-range indices are
			// ignored.
			_waveGenerators[index] = _waveGenerators[_waveGeneratorCount-- - 1];
		}
	}
}
