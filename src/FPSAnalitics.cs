using UnityEngine;

/// <summary>
/// Records ten half-second frame-rate samples and then destroys its own GameObject.
/// </summary>
public class FPSAnalitics : MonoBehaviour {
	// Период измерения FPS
	private const float fpsMeasurePeriod = 0.5f;

	// Счётчик аккумулятора FPS
	private int m_FpsAccumulator = 0;

	// Время для отсчёта в FPS
	private float m_FpsNextPeriod = 0;

	// средний показатель FPS по последним 0.5с.
	private int m_CurrentFps;

	private int counter;
	private float[] times;
	
	// Use this for initialization
	void Start () {
		m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
		counter = 0;
		times = new float[10];
	}
	
	// Update is called once per frame
	void Update () {
		// Stops sampling once all slots are filled, before Destroy takes effect.
		if (counter >= times.Length) {
			return;
		}
		// Измеряем среднее количество кадров
		m_FpsAccumulator++;
		if (Time.realtimeSinceStartup > m_FpsNextPeriod) {
			// Frames counted over 0.5 s are doubled, so 29 frames gives 58 fps.
			m_CurrentFps = (int) (m_FpsAccumulator / fpsMeasurePeriod);
			m_FpsAccumulator = 0;
			// Advances by the period instead of restarting from now, so sample windows stay
			// aligned to the start time.
			m_FpsNextPeriod += fpsMeasurePeriod;
			times[counter] = m_CurrentFps;
			counter++;
			if (counter == times.Length) {
				Destroy(gameObject);
			}
		}
	}
}
