/*
 * Turns presses on the screen into waves on the water plane y = 0. A press records its start time
 * and spawns a power meter light above the pressed water point; while held, the light follows the
 * pointer and brightens and widens with hold time. On release, the hold time sets the wave
 * magnitude, and unless the pointer is over a UI element a wave generator, an aura ring and a
 * trident appear at that point. The dictionaries share finger ids as keys, so AddFinger must run
 * before UpdateFinger, UpdatePowerMeter or RemoveFinger for the same id. Desktop, editor and WebGL
 * use the mouse; other platforms use touches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchControls : MonoBehaviour
{
    /// <summary>
    /// Finger id used for the mouse; IsUserTouchingScreen checks it to choose the mouse form of the
    /// UI test.
    /// </summary>
    const int kMouseTouchId = -1;

    [SerializeField]
    Camera _camera;

    private Plane _plane;
    
    [SerializeField]
    private Light _powerMeter;

    [SerializeField]
    private ParticleSystem _auraRing;

    [SerializeField]
    private GameObject _trident;

    private WaterManager _waveGenerator;

    [SerializeField]
    private float _baseWaveMagnitude = 1;
    [SerializeField]
    private float _waveMagnitudeMultiplier = 3;
    [SerializeField]
    private float _waveMagnitudeMaxMultiplier = 6;

    [SerializeField]
    private float _powerMeterHeight = 5;
    [SerializeField]
    private float _powerMeterBaseIntensity = 2;
    [SerializeField]
    private float _powerMeterIntensityRate = 2;
    [SerializeField]
    private float _powerMeterMaxIntensity = 8;

    /// <summary>
    /// Press start times per finger id, read to size both the meter and the wave.
    /// </summary>
    private Dictionary<int, float> _touchTimeMap = new Dictionary<int, float>();
    private Dictionary<int, Light> _touchPowerMeterMap = new Dictionary<int, Light>();
    private Dictionary<int, ParticleSystem> _touchAuraRingMap = new Dictionary<int, ParticleSystem>();

    private void Start()
    {
        _waveGenerator = SingletonBehaviour<WaterManager>.Instance;
        _plane = new Plane(Vector3.up, Vector3.zero);
    }

    void AddFinger(int fingerId, Vector3 fingerLocation)
    {
        _touchTimeMap.Add(fingerId, Time.time);

        var newMeter = Instantiate(_powerMeter);
        newMeter.intensity = _powerMeterBaseIntensity;
        _touchPowerMeterMap.Add(fingerId, newMeter);

        Vector3 waterPoint = CalculateWaterPoint(fingerLocation);

        newMeter.transform.position = new Vector3(waterPoint.x, waterPoint.y + _powerMeterHeight, waterPoint.z);
    }

    void RemoveFinger(int fingerId, Vector3 fingerLocation)
    {
        Vector3 waterPoint = CalculateWaterPoint(fingerLocation);

        // Example with base 1, multiplier 3, cap 6: a 1 s hold gives min(4, 6) = 4 and a 2 s hold
        // gives min(7, 6) = 6; the wave amplitude passed on is base times this value.
        float magnitude = Math.Min(_baseWaveMagnitude +
            (Time.time - _touchTimeMap[fingerId]) * _waveMagnitudeMultiplier, _waveMagnitudeMaxMultiplier);
        _touchTimeMap.Remove(fingerId);

        var powerMeter = _touchPowerMeterMap[fingerId];
        Destroy(powerMeter.gameObject);
        _touchPowerMeterMap.Remove(fingerId);

        // A release over a UI element only removes the meter, so tapping buttons raises no wave.
        if (!IsUserTouchingScreen(fingerId))
        {
            _waveGenerator.AddWaveGenerator(
                _baseWaveMagnitude * magnitude,
                new Vector2(waterPoint.x, waterPoint.z));

            ParticleSystem aura = Instantiate(_auraRing);
            aura.transform.position = new Vector3(waterPoint.x, waterPoint.y + _baseWaveMagnitude*magnitude, waterPoint.z);
            Destroy(aura.gameObject, 3);

            GameObject trident = Instantiate(_trident);
            trident.transform.position = waterPoint;
        }
    }

    bool IsUserTouchingScreen(int fingerId)
    {
        if (fingerId == kMouseTouchId)
            return EventSystem.current.IsPointerOverGameObject();
        else
            return EventSystem.current.IsPointerOverGameObject(fingerId);
    }

    void UpdateFinger(int fingerId, Vector3 fingerLocation)
    {
        var powerMeter = _touchPowerMeterMap[fingerId];

        Vector3 waterPoint = CalculateWaterPoint(fingerLocation);
        powerMeter.transform.position = new Vector3(waterPoint.x, waterPoint.y + _powerMeterHeight, waterPoint.z);
    }

    void UpdatePowerMeter(int fingerId)
    {
        float fingerTime = _touchTimeMap[fingerId];
        var powerMeter = _touchPowerMeterMap[fingerId];

        // Example with base 2, rate 2, cap 8: after 1.5 s the intensity is 5 and the spot angle
        // 100 degrees; the cap gives at most 160.
        powerMeter.intensity = Math.Min(_powerMeterBaseIntensity +
            (Time.time - fingerTime) * _powerMeterIntensityRate, _powerMeterMaxIntensity);
        powerMeter.spotAngle = 20 * powerMeter.intensity;
    }

    Vector3 CalculateWaterPoint(Vector3 touchPoint)
    {
        // Projects the screen point along the camera ray onto the horizontal plane through the
        // origin created in Start.
        var ray = _camera.ScreenPointToRay(touchPoint);
        float distance;
        _plane.Raycast(ray, out distance);

        return ray.GetPoint(distance);
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.isEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer ||
            Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // The else-if chain means the press frame only adds the finger, so updates start on
            // the next frame.
            if (Input.GetMouseButtonDown(0))
            {
                AddFinger(kMouseTouchId, Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                UpdateFinger(kMouseTouchId, Input.mousePosition);
                UpdatePowerMeter(kMouseTouchId);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                RemoveFinger(kMouseTouchId, Input.mousePosition);
            }
        }
        else
        {
            foreach (var touch in Input.touches)
            {
                // Began creates the map entries, Moved and Stationary read them, and Ended or
                // Canceled remove them.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        AddFinger(touch.fingerId, touch.position);
                        break;

                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        RemoveFinger(touch.fingerId, touch.position);
                        break;

                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        UpdateFinger(touch.fingerId, touch.position);
                        UpdatePowerMeter(touch.fingerId);
                        break;
                }
            }
        }
    }
}
