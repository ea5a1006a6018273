/*
 * Measures frame rate once per install and sends its mean and standard deviation, along with
 * device hardware details, as a "perf_metrics" event. GetInstance creates a persistent GameObject
 * that hosts the component. RecordFramerate checks a PlayerPrefs flag, allocates the sample buffer
 * and starts a coroutine that restarts itself for each sample. After StatisticsLength samples,
 * SendFPSReport serializes two dictionaries to JSON, sends them and destroys the host object.
 */
using System.Collections;
using System.Collections.Generic;
using Dordevel.Ads;
using UnityEngine;


namespace Dordevel
{
    public class DeviceReproter : MonoBehaviour, IDeviceReporter
    {
        public static readonly int StatisticsLength = 100;

        static DeviceReproter _instance;
        float[] _fps;
        int _currentIteration;

        Dictionary<string, object> _report;

        public static IDeviceReporter GetInstance()
        {
            if (_instance == null)
            {
                var go = new GameObject("Device Report");
                _instance = go.AddComponent<DeviceReproter>();
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }

        void IDeviceReporter.RecordFramerate(float delay, float recordTime)
        {
            if (PlayerPrefs.HasKey("Device Framerate Report"))
            {
                return;
            }
            _fps = new float[StatisticsLength];
            // recordTime / 5 becomes m, and each sample waits 0.05 * m, which is recordTime / 100
            // seconds. For example, recordTime 10 gives m = 2 and 0.1 s waits, so 100 samples take
            // about 10 s after the delay.
            StartCoroutine(IterateRecording(delay, recordTime / 5f));
            // The flag is set when recording starts, not when the report is sent, so a recording
            // cut short is never retried.
            PlayerPrefs.SetInt("Device Framerate Report", 1);
        }

        IEnumerator IterateRecording(float delay, float m)
        {
            yield return new WaitForSeconds(delay);

            if (_currentIteration < StatisticsLength)
            {
                // A zero smoothed delta would divide by zero, so that tick is skipped without
                // advancing the index, and another wait follows.
                if (Time.smoothDeltaTime != 0)
                {
                    _fps[_currentIteration] = 1f / Time.smoothDeltaTime;
                    _currentIteration++;
                }

                yield return new WaitForSeconds(0.05f * m);
                // Each sample starts a fresh coroutine with delay 0 instead of looping; the chain
                // ends once the index reaches StatisticsLength.
                StartCoroutine(IterateRecording(0, m));
            }
            else
            {
                SendFPSReport();
            }
        }

        private void SendFPSReport()
        {
            var mean = Mean(_fps);
            // Variance divides by N, so this is the population standard deviation.
            var sigma = Mathf.Sqrt(Variance(_fps, mean));

            // _report is replaced before each group, and AddToReport writes into whichever
            // dictionary is current; a repeated key would make Dictionary.Add throw.
            _report = new Dictionary<string, object>();
            AddToReport("Mean", mean);
            AddToReport("Sigma", sigma);

            var statistics = Json.Serialize(_report);

            _report = new Dictionary<string, object>();
            AddToReport("deviceModel", SystemInfo.deviceModel);
            AddToReport("deviceName", SystemInfo.deviceName);
            AddToReport("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
            AddToReport("graphicsDeviceName", SystemInfo.graphicsDeviceName);
            AddToReport("graphicsDeviceType", SystemInfo.graphicsDeviceType);
            AddToReport("graphicsMemorySize", SystemInfo.graphicsMemorySize);
            AddToReport("operatingSystem", SystemInfo.operatingSystem);
            AddToReport("processorCount", SystemInfo.processorCount);
            AddToReport("processorFrequency", SystemInfo.processorFrequency);
            AddToReport("systemMemorySize", SystemInfo.systemMemorySize);

            var deviceInfo = Json.Serialize(_report);

            DordevelLocator.getPlugin().SendEvent("perf_metrics", deviceInfo, statistics);

            // After this, Unity's null comparison makes _instance equal null, so a later
            // GetInstance call builds a new object.
            Destroy(gameObject);
        }

        void AddToReport(string name, object data)
        {
            _report.Add(name, data);
        }

        private float Mean(float[] data)
        {
            float m = 0f;

            for (var i = 0; i < data.Length; i++)
            {
                m += data[i];
            }

            m /= data.Length;

            return m;
        }

        private float Variance(float[] data, float mean)
        {
            float var = 0f;

            for (var i = 0; i < data.Length; i++)
            {
                var += ((data[i] - mean) * (data[i] - mean));
            }

            var /= data.Length;

            return var;
        }
    }
}
