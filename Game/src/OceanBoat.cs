/*
 * Drives a boat from a gear setting and a turn input. Each UpdateBoat call steers, moves the speed
 * toward the current gear's target, crossfades the engine loops between two child audio sources,
 * schedules random wave splashes, then poses the boat model and tilts the camera. Init must be
 * called once with the camera before any UpdateBoat call, because it creates the audio sources and
 * records the camera's resting angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanBoat : MonoBehaviour
{
    public Transform BoatModel;
    public ParticleSystem BoatParticle;

    public enum SpeedSetting
    {
        Reverse,
        Idle,
        Gear1,
        Gear2,
        Gear3
    };

    public float TurnSpeed = 10; // in deg per second
    public float MaxTurn = 30; // in deg
    public float Acceleration = 1; // in m/sec^2
    public float MaxFwdSpeed = 1; // in m/sec 
    public float MaxBackSpeed = 0.3f; // in m/sec   
    public float Brake = 3; // in m/sec^2

    public float BoatTurnScale = 0.25f;
    public float BoatTiltScale = 0.25f;
    public float BoatSpeedOffset = 1.0f; // move boat model up/down with gears
    public float CameraTilt = 0.1f;

    public AudioClip[] motor = new AudioClip[3];
    public AudioClip motorIdle;
    public float FadeDuration = 0.5f; // in seconds
    public Vector2 WaveInterval = new Vector2(3, 5); // range of seconds between wave events
    public float BoatWavePitch = 5; // in deg
    public List<AudioClip> waveSounds;

    /// <summary>
    /// Two looping sources; activeIndex marks the audible one, and the other is the target of the
    /// next fade.
    /// </summary>
    GameObject[] motorSound = new GameObject[2];
    SpeedSetting currMotorSpeed = SpeedSetting.Idle;
    int activeIndex = 0;
    float fadeTime = 0;
    float fSpeed = 0;
    float fRelSpeed = 0;
    float fTurn = 0;
    float fRelTurn = 0;
    /// <summary>
    /// Seconds until the next splash; a negative value means none is scheduled, which is the state
    /// while the boat stands still.
    /// </summary>
    float nextWaveSplash = -1;
    /// <summary>
    /// Reciprocal of the interval at its start, so nextWaveSplash times this runs from 1 down to 0
    /// over the interval.
    /// </summary>
    float rcpWaveSplashInterval;
    float maxFwdSpeed = 0;
    float maxAcceleration = 0;
    Camera oceanCamera;
    Vector3 cameraAngles;
    bool bMotorOff = false;

    public float Speed {
        get { return fSpeed; }
    }
    public float Turn {
        get { return fTurn; }
    }

    public float RelSpeed {
        get { return fSpeed / MaxFwdSpeed; }
    }
    public float RelTurn {
        get { return fTurn / MaxTurn; }
    }

    public void Init(Camera oceanCamera) {
        this.oceanCamera = oceanCamera;

        currMotorSpeed = SpeedSetting.Idle;

        motorSound[0] = new GameObject("_Motor0");
        motorSound[0].transform.parent = transform;
        motorSound[0].AddComponent<AudioSource>();
        motorSound[0].audio.loop = true;
        motorSound[1] = new GameObject("_Motor1");
        motorSound[1].transform.parent = transform;
        motorSound[1].AddComponent<AudioSource>();
        motorSound[1].audio.loop = true;

        activeIndex = 0;
        fadeTime = 0;
        fSpeed = 0;
        fTurn = 0;
        maxFwdSpeed = 0;
        bMotorOff = false;

        motorSound[activeIndex].audio.clip = motorIdle;
        motorSound[activeIndex].audio.Play();
        // Resting camera angles; UpdateBoatMovement adds the tilt to this saved value each frame,
        // so the tilt never builds up.
        cameraAngles = this.oceanCamera.transform.localEulerAngles;
    }

    /// <summary>
    /// Update the boats movement
    /// </summary>
    /// <param name="timeStep"> Delta time in seconds</param>
    /// <param name="speed"> The gear speed setting </param>
    /// <param name="currTurn"> The current turn &gt;0 or &lt;0, 0 for idle  </param>
    public void UpdateBoat(float timeStep, SpeedSetting speed, float currTurn) {
        UpdateTurning(currTurn);
        UpdateSpeed(speed);

        // While fading, the active source falls linearly from 1 to 0 and the other rises by the
        // complement; e.g. with FadeDuration 0.5 and 0.2 s left, the active source plays at 0.4
        // and the other at 0.6.
        if (fadeTime > 0) {
            // Fade between sounds
            float volume = fadeTime / FadeDuration;

            motorSound[activeIndex].audio.volume = volume;


            int otherIndex = -1;
            // When switching off, no other source is raised, so the active loop only fades out.
            if (!bMotorOff) {
                otherIndex = activeIndex == 0 ? 1 : 0;
                motorSound[otherIndex].audio.volume = 1.0f - volume;
            }

            fadeTime -= timeStep;

            if (fadeTime <= 0) {
                // Fade complete, swap sounds
                motorSound[activeIndex].audio.Stop();
                // After a gear fade the newly started source becomes active; after a switch-off
                // activeIndex stays and its stopped source remains selected.
                if (otherIndex != -1)
                    activeIndex = otherIndex;
            }
        }

        if (nextWaveSplash > 0) {
            nextWaveSplash -= timeStep;

            if (nextWaveSplash <= 0) {
                PlayWaveSplash();
            }
        }

        UpdateBoatMovement();
    }

    /// <summary>
    /// Returns the achieved relative speed for the current gear setting
    /// </summary>
    /// <returns> Value between 0..1, where 1 refers to the highest speed setting </returns>
    public float GetRelativeSpeedSetting() {
        // Ratio per gear: 1/3 for Gear1 and Reverse, 2/3 for Gear2, 1 for Gear3 and 0 for Idle.
        return maxAcceleration / Acceleration;
    }

    /// <summary>
    /// Tell the boat to fade to off
    /// </summary>
    public void SwitchMotorOff() {
        bMotorOff = true;

        fadeTime = FadeDuration;
    }

    // Implementation
    void UpdateTurning(float currTurn) {
        if (currTurn == 0) {
            // With no turn input the turn eases back toward zero at twice TurnSpeed per second,
            // and it snaps to zero once within one step so it does not swing back and forth around
            // zero.
            float delta = 2.0f * TurnSpeed * Time.deltaTime;
            if (fTurn > delta)
                fTurn -= delta;
            else if (fTurn < -delta)
                fTurn += delta;
            else
                fTurn = 0;
        } else
            fTurn += currTurn * TurnSpeed;
        // Input turn is added per call without scaling by frame time; the clamp keeps the result
        // within ±MaxTurn in both cases.
        fTurn = Mathf.Clamp(fTurn, -MaxTurn, MaxTurn);

        fRelTurn = fTurn / MaxTurn;
    }

    void UpdateSpeed(SpeedSetting speed) {
        bool bGearChanged = SetMotorSpeed(speed);

        if (speed == SpeedSetting.Reverse) {
            // Reverse
            fSpeed -= maxAcceleration * Time.deltaTime;
            // Reverse speeds up backward at a third of Acceleration, down to -MaxBackSpeed.
            fSpeed = Mathf.Max(fSpeed, -MaxBackSpeed);
        }
        else if (maxAcceleration != 0) {
            // Forward
            float delta = maxAcceleration * Time.deltaTime;
            // Above the gear's top speed, e.g. after shifting from Gear3 down to Gear1, the boat
            // slows at Brake; below it, the boat speeds up at the gear's rate. Neither branch
            // clamps, so the speed hovers within one step of the target.
            if (fSpeed > maxFwdSpeed) {
                fSpeed -= Brake * Time.deltaTime;
            } else if (fSpeed < maxFwdSpeed) {
                fSpeed += delta;
            }
        } else if (fSpeed > 0) {
            // Break down
            fSpeed -= Brake * Time.deltaTime;
            fSpeed = Mathf.Max(0, fSpeed);
        } else if (fSpeed < 0){
            fSpeed += Brake * Time.deltaTime;
            fSpeed = Mathf.Min(0, fSpeed);
        }

        fRelSpeed = fSpeed / MaxFwdSpeed;

        // A gear change or an unscheduled splash reschedules; while stopped, ScheduleNextWaveSplash
        // leaves it unscheduled, so this retries every frame until the boat moves.
        if (bGearChanged || nextWaveSplash < 0)
            ScheduleNextWaveSplash();
    }

    /// <summary>
    /// Set the motor gear settings
    /// </summary>
    /// <returns> whether the motor speed has changed </returns>
    bool SetMotorSpeed(SpeedSetting speed) {
        // Returning false for an unchanged gear keeps the fade from restarting every frame.
        if (currMotorSpeed == speed) return false; // No change

        switch (speed) {
            case SpeedSetting.Reverse:
                // Choose Low Motor
                FadeTo(motor[0]);
                maxAcceleration = Acceleration / 3;
                maxFwdSpeed = 0;
                break;

            case SpeedSetting.Idle:
                // Choose Idle Motor
                FadeTo(motorIdle);
                maxAcceleration = 0;
                maxFwdSpeed = 0;
                break;

            case SpeedSetting.Gear1:
                // Choose Low Motor
                FadeTo(motor[0]);
                maxFwdSpeed = MaxFwdSpeed / 3;
                maxAcceleration = Acceleration / 3;
                break;

            case SpeedSetting.Gear2:
                // Choose Mid Motor
                FadeTo(motor[1]);
                maxFwdSpeed = 2 * MaxFwdSpeed / 3;
                maxAcceleration = 2 * Acceleration / 3;
                break;

            case SpeedSetting.Gear3:
                // Choose High Motor
                FadeTo(motor[2]);
                maxFwdSpeed = MaxFwdSpeed;
                maxAcceleration = Acceleration;
                break;
        }

        currMotorSpeed = speed;
        return true;
    }

    void FadeTo(AudioClip clip) {
        // Activate inactive source
        int activateIndex = activeIndex == 0 ? 1 : 0;
        // The new clip always starts on the inactive source at zero volume; UpdateBoat then raises
        // it while the active one fades.
        motorSound[activateIndex].audio.clip = clip;
        motorSound[activateIndex].audio.volume = 0;
        motorSound[activateIndex].audio.Play();

        // Fade over
        fadeTime = FadeDuration;
    }

    void PlayWaveSplash() {
        // Play wave sound 
        AudioSource.PlayClipAtPoint(GetWaveSplash(), transform.position);

        ScheduleNextWaveSplash();
    }

    AudioClip GetWaveSplash() {
        // The integer overload of Random.Range excludes the upper bound, so every index can be
        // drawn; an empty list throws on the index.
        int index = Random.Range(0, waveSounds.Count);
        return waveSounds[index];
    }

    void ScheduleNextWaveSplash() {
        if (fSpeed != 0) {
            // Example: a draw of 4 s at 1 m/s gives 4 / (1 + 1) = 2 s until the splash, so faster
            // boats splash more often.
            nextWaveSplash = Random.Range(WaveInterval.x, WaveInterval.y);
            // Scale with duration until next wave
            nextWaveSplash /= (1 + Mathf.Abs(fSpeed));
            rcpWaveSplashInterval = 1.0f / nextWaveSplash;
        } else {
            nextWaveSplash = -1;
            rcpWaveSplashInterval = 0;
        }
    }

    void UpdateBoatMovement() {
        // Modify boat model geometry based on turning and speed
        float pitch = 0;
        if(nextWaveSplash >= 0 && rcpWaveSplashInterval > 0) {
            // elapsedWave runs from 0 to 1 over the interval, so the sine arc pitches the model up
            // and back once per splash, scaled by squared relative speed; halfway through at full
            // speed gives the whole BoatWavePitch.
            float elapsedWave = 1 - nextWaveSplash * rcpWaveSplashInterval;
            float scale = Mathf.Sin(Mathf.PI * elapsedWave) * fRelSpeed * fRelSpeed;
            pitch = scale * BoatWavePitch;
        }

        // The model rests at a heading of 180; a full turn (fRelTurn ±1) shifts it by
        // BoatTurnScale degrees and rolls it by BoatTiltScale with the opposite sign.
        float heading = 180 - BoatTurnScale * fRelTurn;
        float roll = BoatTiltScale * -fRelTurn;

        BoatModel.transform.localEulerAngles = new Vector3(pitch, heading, roll);

        float upOffset = BoatSpeedOffset * fRelSpeed;
        BoatModel.transform.localPosition = new Vector3(0, upOffset, 0);

        // Camera tilt
        float tilt = CameraTilt * fRelTurn;
        Vector3 rot = cameraAngles;
        rot.z += tilt;
        oceanCamera.transform.localEulerAngles = rot;
    }
}
