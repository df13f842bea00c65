/*
 * Drives a Rigidbody2D vehicle from held-input flags. GasDown, TurboDown and the Turn methods only
 * set direction, isTurboEnabled and torqueDirection, and FixedUpdate turns those flags into forces
 * each physics step while draining fuel and turbo through UseFuel and UseTurbo. A coroutine
 * raycasts below the wheels after every frame to set isGrounded, which decides whether throttle
 * force applies. SetCar must run before driving: it loads every tuning value from the upgrade
 * tables and is the only place isEnoughFuel and isEnoughTurbo become true, so without it the first
 * GasDown only shows the no-fuel text. Nothing moves until the first GasDown clears firstStart,
 * and LevelController.isGameover stops all input handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarController : MonoBehaviour {
    [Space (15)]
    [Header ("CarID")]
    [Space (5)]
    public int carID;
    /// <summary>
    /// Remaining boost; SetCar fills it to maxTurboAmount and UseTurbo drains it while the boost is
    /// active.
    /// </summary>
    public float turboAmount;

    [Space (15)]
    [Header ("Fuel Settings")]
    [Space (5)]
    public float fuelAmount;
    public float maxFuelAmount;

    [Space (15)]
    [Header ("Torque")]
    [Space (5)]
    public float torqueForce = 4000f;

    [Space (15)]
    [Header ("Wheels")]
    [Space (5)]
    public CircleCollider2D[] wheelColliders;
    public WheelJoint2D[] wheelJoint2Ds;
    public Rigidbody2D[] wheelRigidbodies;

    [Space (15)]
    [Header ("Center of Mass")]
    [Space (5)]
    public Transform centerOfMass;

    [Space (15)]
    [Header ("Turbo")]
    [Space (5)]
    public float maxTurboSpeed = 40f;
    public float turboPower = 2000f;
    public float maxTurboAmount = 20f;
    public float turboBurnRate = 1f;

    [Space (15)]
    [Header ("Thruster Particle System")]
    [Space (5)]
    public ParticleSystem thrusterParticleSystem;

    [Space (15)]
    [Header ("Speed")]
    [Space (5)]
    public float maxSpeed = 20f;
    public float acceleration = 50f;
    public float decceleration = 100f;
    /// <summary>
    /// Factor applied to the velocity on each grounded coasting step; at 0.97, ten steps leave
    /// about 0.74 of the starting speed.
    /// </summary>
    public float slowCoef = 0.97f;
    /// <summary>
    /// Added to acceleration in SetCar to give accelerationToHill, the throttle growth rate used on
    /// slopes.
    /// </summary>
    public float hillAccelerationCoef = 1f;
    
    public float fuelBurnRate = 1f;
    /// <summary>
    /// Burn rate while coasting or boosting; SetCar sets it to zero once the car's total upgrade
    /// count reaches 47.
    /// </summary>
    public float defaultFuelBurnRate = 0.2f;

    [Space (15)]
    [Header ("Cars rigidbody")]
    [Space (5)]
    public Rigidbody2D _rigidbody2D;

    [Space (15)]
    [Header ("Car Upgrades")]
    [Space (5)]
    public SpriteRenderer[] wheelSRs;
    public Sprite[] wheelSprites;
    public GameObject turbo;
    public GameObject[] armors;
    public float armor;
    
    [Space (15)]
    [Header ("Gun")]
    [Space (5)]
    public Gun gun;

    [Space (15)]
    [Header ("Wheel Particle Systems")]
    [Space (5)]
    public ParticleSystem[] wheelParticleSystems;

    [Space (15)]
    [Header ("Audio Sources")]
    [Space (5)]
    public AudioSource engineSound;
    public AudioSource turboSound;
    public float engineVolume = 0.55f;

    /// <summary>
    /// Both start false and only SetCar sets them true; UseFuel and UseTurbo set them back to false
    /// when their tank empties.
    /// </summary>
    private bool isEnoughTurbo;
    private bool isEnoughFuel;

    /// <summary>
    /// 1 while the gas is held, 0 otherwise.
    /// </summary>
    private int direction;
    /// <summary>
    /// 1 adds positive torque (TurnLeft), -1 adds negative torque (TurnRight), 0 means no tilt
    /// input.
    /// </summary>
    private int torqueDirection;

    public bool isTurboEnabled;
    private float wheelSize;
    /// <summary>
    /// Blocks movement and most input until the first GasDown.
    /// </summary>
    private bool firstStart = true;

    private LayerMask raycastLayerMask;
    private bool checkDistance;
    private bool isGrounded;

    /// <summary>
    /// Forward force that builds while the gas is held on the ground and decays at half the
    /// acceleration rate otherwise, clamped at zero; with acceleration 50 and a 0.02 s step it
    /// grows by 1 per step.
    /// </summary>
    private float power;
    private float accelerationToHill;
    /// <summary>
    /// Set in SetCar to 20% of maxSpeed; staying below it can end the game through SlowChecker.
    /// </summary>
    private float slowSpeedLimit;

    /// <summary>
    /// Hides the too-slow text until the car has first exceeded slowSpeedLimit or the gas has been
    /// released once, so the slow start is not flagged.
    /// </summary>
    private bool firstTimeSlowText = true;

    #region Particle
        /// <summary>
        /// Emission modules are cached once so the ground checker can set each wheel's emission
        /// rate every frame.
        /// </summary>
        ParticleSystem.EmissionModule[] wheelPSEmissionModules;
    #endregion
    #region Start
        void Start () {
            wheelPSEmissionModules = new ParticleSystem.EmissionModule[wheelParticleSystems.Length];

            for (int i = 0; i < wheelParticleSystems.Length; i++) {
                wheelPSEmissionModules[i] = wheelParticleSystems[i].emission;
            }

            // Wheel rays only hit colliders on layers 9, 11, 20 and 22.
            raycastLayerMask = (1 << 9) | (1 << 11) | (1 << 20) | (1 << 22);

            // wheelSize is the wheel diameter in world units, used as the ray length. For example,
            // radius 0.5 with wheel and car scales of 1 gives 1.0.
            wheelSize = wheelColliders[0].radius * wheelColliders[0].transform.localScale.x * this.transform.localScale.x;
            wheelSize *= 2f;

            checkDistance = true;
            // The checker keeps running until StopCar clears checkDistance.
            StartCoroutine (WheelGroundDistanceChecker ());

            if (GameData.IsSoundsEnabled) {                
                PlayEngineSound();
            }
        }
    #endregion

    #region FixedUpdate
        void FixedUpdate () {
            #region FixMagnitude
                // After game over, power and velocity bleed away (velocity by 0.965 per step)
                // before the movement code returns below, so the car rolls to a stop instead of
                // halting.
                if (LevelController.isGameover) {
                    if (_rigidbody2D.velocity.magnitude > 0) {
                        if (power > 0) {
                            power -= (acceleration / 2) * Time.deltaTime;
                        } else if (power < 0) {
                            power = 0;
                        }
                        _rigidbody2D.velocity *= 0.965f;
                    }
                }
            #endregion
            #region FixPitch
                // Pitch rises linearly from 0.8 at rest to 1.2 at maxSpeed; 10 out of 20 gives
                // 1.0. Above maxSpeed the last pitch is kept.
                if(_rigidbody2D.velocity.magnitude < maxSpeed) {
                    engineSound.pitch = 0.8f + ((_rigidbody2D.velocity.magnitude / maxSpeed) * 0.4f);
                }
            #endregion
            #region Movement
                if (LevelController.isGameover || firstStart) {
                    return;
                }

                // Zeroing angularVelocity clears spin carried over from earlier steps, so the tilt
                // rate comes from this step's torque and does not build up.
                if (torqueDirection == 1) {
                    _rigidbody2D.AddTorque (torqueForce, ForceMode2D.Force);
                    _rigidbody2D.angularVelocity = 0f;
                } else if (torqueDirection == -1) {
                    _rigidbody2D.AddTorque (-torqueForce, ForceMode2D.Force);
                    _rigidbody2D.angularVelocity = 0f;
                }

                // Boost takes priority over the gas. Thrust falls linearly with speed: with
                // maxTurboSpeed 40 and speed 30, turboFactor is 0.25, so turboPower 2000 yields 500; at
                // 40 or more it is zero.
                if (isTurboEnabled && isEnoughTurbo) {
                    Vector3 dir = this.transform.TransformDirection (Vector3.right);
                    float turboFactor = 1f - (_rigidbody2D.velocity.magnitude / maxTurboSpeed);

                    if (turboFactor < 0f) {
                        turboFactor = 0f;
                    }

                    _rigidbody2D.AddForce (dir * turboPower * turboFactor);
                    UseTurbo ();
                    UseFuel (defaultFuelBurnRate);
                } else if (direction == 1 && isEnoughFuel) {

                    // Throttle force only applies on the ground below maxSpeed. A z angle between
                    // 20 and 80 degrees counts as a slope and uses accelerationToHill instead of
                    // acceleration.
                    if (_rigidbody2D.velocity.magnitude < maxSpeed && isGrounded) {
                        Vector3 dir = this.transform.TransformDirection (Vector3.right);

                        if (this.transform.rotation.eulerAngles.z > 20f && this.transform.rotation.eulerAngles.z < 80f) {
                            power += accelerationToHill * Time.deltaTime;
                            if (power < 0f) {
                                power = 0f;
                            }
                        } else {
                            power += acceleration * Time.deltaTime;
                        }

                        Vector3 force = dir.normalized * power;
                        _rigidbody2D.AddForce (force);
                    } else if (!isGrounded) {
                        if (power > 0) {
                            power -= (acceleration / 2) * Time.deltaTime;
                        } else if (power < 0) {
                            power = 0;
                        }
                    }

                    // Fuel burns at the full rate whenever the gas is held, even in the air or at
                    // top speed. When the tank empties, UseFuel sets direction to 0, so the next
                    // step takes the coasting branch.
                    UseFuel (fuelBurnRate);
                } else if (direction == 0) {
                    if (_rigidbody2D.velocity.magnitude > 0 && isGrounded) {
                        if (power > 0) {
                            power -= (acceleration / 2) * Time.deltaTime;
                        } else if (power < 0) {
                            power = 0;
                        }
                        _rigidbody2D.velocity *= slowCoef;
                    }
                    UseFuel (defaultFuelBurnRate);
                }

                // Starts one SlowChecker at a time once speed drops below the limit. The first
                // time the too-slow text is not shown, and exceeding the limit clears that
                // first-time state.
                if (_rigidbody2D.velocity.magnitude < slowSpeedLimit && !isSlowCheckCoroutineRunning) {  
                    if(!firstTimeSlowText) {
                        LevelController.Instance.ShowTooSlowText ();
                    }
                    StartCoroutine (SlowChecker ());
                } else if(firstTimeSlowText) {
                    if(_rigidbody2D.velocity.magnitude > slowSpeedLimit) {
                        firstTimeSlowText = false;
                    }
                }

                // In the air with no boost or tilt input, a self-righting torque is added. The up
                // vector is rotated ahead by the current spin scaled by 0.025, crossed with world
                // up to get a z component that grows with the tilt, and that component is scaled
                // by 350.
                if (!isGrounded && !isTurboEnabled && torqueDirection == 0) {
                    Vector3 predictedUp = Quaternion.AngleAxis (_rigidbody2D.angularVelocity * Mathf.Rad2Deg * 0.025f, Vector3.forward) * this.transform.up;
                    Vector3 torque = Vector3.Cross (predictedUp, Vector3.up);
                torque = Vector3.Project (torque, this.transform.forward);
                    _rigidbody2D.AddTorque ((torque.z * 350f) * Mathf.Sin (this.transform.localRotation.eulerAngles.z * Mathf.Deg2Rad));
                }
            #endregion
        }
    #endregion

    #region SlowChecker
        bool isSlowCheckCoroutineRunning;
        /// <summary>
        /// Loops every frame while the car is slow and neither gas nor tilt is held. After more
        /// than 2 seconds it calls GameLost once and exits. Any gas or tilt input, or regaining
        /// speed, ends the loop early, and the text is hidden on every exit.
        /// </summary>
        IEnumerator SlowChecker () {
            isSlowCheckCoroutineRunning = true;
            bool stopCoroutine = false;
            float time = 0f;
            while (_rigidbody2D.velocity.magnitude < slowSpeedLimit && !stopCoroutine && direction == 0 && torqueDirection == 0) {
                time += Time.deltaTime;

                if (time > 2f) {
                    stopCoroutine = true;
                    LevelController.Instance.GameLost ();
                }

                yield return null;
            }
            isSlowCheckCoroutineRunning = false;

            LevelController.Instance.HideTooSlowText ();
        }
    #endregion 

    #region WheelGroundDistanceChecker
        /// <summary>
        /// Runs after each frame's rendering. Each wheel casts a ray straight down from its centre
        /// for one wheel diameter, and isGrounded needs at least two hits however many wheels there
        /// are.
        /// </summary>
        IEnumerator WheelGroundDistanceChecker () {
            RaycastHit2D[] hits = new RaycastHit2D[wheelRigidbodies.Length];
            int wheelOnGround = 0;

            while (checkDistance) {

                yield return new WaitForEndOfFrame ();
                wheelOnGround = 0;

                for (int i = 0; i < wheelRigidbodies.Length; i++) {
                    hits[i] = Physics2D.Raycast (wheelRigidbodies[i].transform.position, Vector3.down, wheelSize, raycastLayerMask);

                    if (hits[i]) {
                        wheelOnGround++;

                        // Dust appears only when a grounded wheel spins faster than 80 deg/s on a
                        // layer other than 20 or 11. The rate is spin / 50, so 400 deg/s gives 8
                        // per second.
                        if (Mathf.Abs(wheelRigidbodies[i].angularVelocity) > 80.0f && hits[i].transform.gameObject.layer != 20 && hits[i].transform.gameObject.layer != 11) {
                            wheelPSEmissionModules[i].rateOverTime = Mathf.Abs(wheelRigidbodies[i].angularVelocity / 50.0f);
                        } else {
                            wheelPSEmissionModules[i].rateOverTime = 0.0f;
                        }
                    } else {
                        wheelPSEmissionModules[i].rateOverTime = 0.0f;
                    }
                }

                if(wheelOnGround >= 2) {
                    isGrounded = true;
                } else {
                    isGrounded = false;
                }
                wheelOnGround = 0;
            }
        }
    #endregion

    #region SetCar
        /// <summary>
        /// Reads the level of each upgrade type 0 to 7 for carID and uses it as the column into
        /// updateData[type][row, level], so level 0 reads column 0. Type 0 sets the three turbo
        /// values, 1 the wheel sprite and hill coefficient, 2 armor, 3 bullets, 4 tank size, 5 the
        /// obstacle weight coefficient, 6 acceleration and fuel burn, and 7 maxSpeed.
        /// </summary>
        public void SetCar () {
            int armorLevel = GameData.GetCarUpgradeLevel(carID, 2);
            // Type 2's level also decides how many armors objects are shown; level 2 activates
            // armors[0] and armors[1].
            for(int i = 0; (i < armorLevel && armorLevel != 0); i++) {
                armors[i].SetActive(true);
            }
            int wheelLevel = GameData.GetCarUpgradeLevel(carID, 1);
            for(int i = 0; (i < wheelSRs.Length && wheelLevel != 0); i++) {
                // The sprite index is level minus one, so level 1 uses wheelSprites[0]; level 0
                // keeps the default sprite.
                wheelSRs[i].sprite = wheelSprites[(wheelLevel - 1)];
            }
            int turboLevel = GameData.GetCarUpgradeLevel(carID, 0);
            if(turboLevel != 0) {
                turbo.SetActive(true);
            }
            int bulletLevel = GameData.GetCarUpgradeLevel(carID, 3);
            if(bulletLevel != 0) {
                gun.gameObject.SetActive(true);
            }

            CarUpdateData carUpdateData = GameData.GetCarUpdate(carID);
            int accLevel = GameData.GetCarUpgradeLevel(carID, 6);
            acceleration = carUpdateData.updateData[6][0, accLevel];
            fuelBurnRate = carUpdateData.updateData[6][1, accLevel];

            hillAccelerationCoef = carUpdateData.updateData[1][0, wheelLevel];

            armor = carUpdateData.updateData[2][0, armorLevel];
            
            // The int casts here and for obstacleWeightsCoef truncate the table value.
            gun.bullets = (int)carUpdateData.updateData[3][0, bulletLevel];

            int tankLevel = GameData.GetCarUpgradeLevel(carID, 4);
            maxFuelAmount = carUpdateData.updateData[4][0, tankLevel];
            fuelAmount = maxFuelAmount;

            int weightLevel = GameData.GetCarUpgradeLevel(carID, 5);
            LevelController.obstacleWeightsCoef = (int)carUpdateData.updateData[5][0, weightLevel];

            int maxSpeedLevel = GameData.GetCarUpgradeLevel(carID, 7);
            maxSpeed = carUpdateData.updateData[7][0, maxSpeedLevel];

            turboPower = carUpdateData.updateData[0][0, turboLevel];
            maxTurboSpeed = carUpdateData.updateData[0][1, turboLevel];
            maxTurboAmount = carUpdateData.updateData[0][2, turboLevel];
            turboAmount = maxTurboAmount;

            // Keeps boost headroom above normal driving: with maxSpeed 25 and a table value of 20,
            // maxTurboSpeed becomes 35.
            if(maxTurboSpeed <= maxSpeed) {
                maxTurboSpeed = maxSpeed + 10f;
            }

            isEnoughFuel = true;
            isEnoughTurbo = true;

            slowSpeedLimit = maxSpeed * 0.2f;
            // With acceleration 50 and coefficient 1, slopes grow power at 51 per second.
            accelerationToHill = acceleration + hillAccelerationCoef;

            // This check counts upgrades for GameData.ActualCarIndex rather than carID.
            if(GameData.GetTotalUpgrades(GameData.ActualCarIndex) >= 47) {
                defaultFuelBurnRate = 0f;
            }
        }
    #endregion

    #region GasDown
        /// <summary>
        /// The first press clears firstStart, starts the level timer and switches off the
        /// wheel-joint motors, even if the tank is empty.
        /// </summary>
        public void GasDown () {
            if (LevelController.isGameover) {
                return;
            }

            if (firstStart) {
                firstStart = false;
                LevelController.Instance.StartTimer ();
                for (int i = 0; i < wheelJoint2Ds.Length; i++) {
                    wheelJoint2Ds[i].useMotor = false;
                }
            }

            if (!isEnoughFuel) {
                LevelController.Instance.ShowNoFuelText ();
                return;
            }

            direction = 1;
        }
    #endregion

    #region GasUp
        /// <summary>
        /// Releasing the gas also ends the first-time grace, so later slowdowns show the too-slow
        /// text.
        /// </summary>
        public void GasUp () {
            if (LevelController.isGameover || firstStart) {
                return;
            }

            direction = 0;
            if(firstTimeSlowText) {
                firstTimeSlowText = false;
            }
        }
    #endregion

    #region TurboDown
        /// <summary>
        /// The sound starts only when the boost turns on, not on repeat presses. Clearing direction
        /// drops the gas, which must be pressed again after boosting.
        /// </summary>
        public void TurboDown () {
            if (LevelController.isGameover || firstStart) {
                return;
            }

            if (!isEnoughTurbo) {
                LevelController.Instance.ShowNoTurboText ();
                return;
            }

            if(!isTurboEnabled && GameData.IsSoundsEnabled) {
                PlayTurboSound();
            }

            isTurboEnabled = true;
            thrusterParticleSystem.Play ();
            direction = 0;
        }
    #endregion

    #region TurboUp
        /// <summary>
        /// The stop sound plays only if the boost was actually on.
        /// </summary>
        public void TurboUp () {
            if (LevelController.isGameover || firstStart) {
                return;
            }

            thrusterParticleSystem.Clear ();
            thrusterParticleSystem.Stop ();
            if(isTurboEnabled && GameData.IsSoundsEnabled) {
                StopTurboSound();
            }
            isTurboEnabled = false;
        }
    #endregion

    #region TurnLeft
        /// <summary>
        /// Tilting stays allowed while either fuel or turbo remains.
        /// </summary>
        public void TurnLeft () {
            if (LevelController.isGameover || firstStart || (!isEnoughFuel && !isEnoughTurbo)) {
                return;
            }

            torqueDirection = 1;
        }
    #endregion

    #region TurnRight
        public void TurnRight () {
            if (LevelController.isGameover || firstStart || (!isEnoughFuel && !isEnoughTurbo)) {
                return;
            }

            torqueDirection = -1;
        }
    #endregion

    #region TurnUp
        public void TurnUp () {
            if (LevelController.isGameover || firstStart) {
                return;
            }

            torqueDirection = 0;
        }
    #endregion

    #region StopCar
        /// <summary>
        /// Not gated by isGameover or firstStart. Clearing checkDistance ends the ground checker
        /// after its current wait, which leaves isGrounded at its last value.
        /// </summary>
        public void StopCar () {
            torqueDirection = 0;
            direction = 0;
            isTurboEnabled = false;
            if (thrusterParticleSystem.isPlaying) {
                thrusterParticleSystem.Clear ();
                thrusterParticleSystem.Stop ();
            }

            for (int i = 0; i < wheelParticleSystems.Length; i++) {
                if (wheelParticleSystems[i].isPlaying) {
                    wheelParticleSystems[i].Stop ();
                }
            }
            checkDistance = false;

            if(GameData.IsSoundsEnabled) {
                turboSound.Stop();
                StopEngineSound();            
            }
        }
    #endregion

    #region PlayEngineSound
        /// <summary>
        /// Cancelling every tween on this gameObject also stops a turbo fade started by
        /// StopTurboSound, because that tween is tied to the same object, so its onComplete Stop
        /// will not run.
        /// </summary>
        public void PlayEngineSound() {
            if(LeanTween.isTweening(this.gameObject)) {
                LeanTween.cancel(this.gameObject);
            }

            engineSound.Play();            
            LeanTween.value(this.gameObject, engineSound.volume, engineVolume, 0.6f).setOnUpdate((float volume) => {
                engineSound.volume = volume;
            });

        }
    #endregion

    #region StopEngineSound
        /// <summary>
        /// Fades the engine out over 0.6 s and stops the AudioSource only when the fade completes.
        /// </summary>
        public void StopEngineSound() {
            if(LeanTween.isTweening(this.gameObject)) {
                LeanTween.cancel(this.gameObject);
            }
            
            LeanTween.value(this.gameObject, engineSound.volume, 0f, 0.6f).setOnUpdate((float volume) => {
                engineSound.volume = volume;
            }).setOnComplete(()=> {
                engineSound.Stop();
            });
            
        }
    #endregion

    #region PlayTurboSound
    /// <summary>
    /// This tween is not tied to the gameObject, so the engine methods' cancel calls do not affect
    /// it.
    /// </summary>
    public void PlayTurboSound() {
        turboSound.Play();        
        LeanTween.value(turboSound.volume, 1.5f, 0.5f).setOnUpdate((float volume) => {
            turboSound.volume = volume;
        });
    }
    #endregion

    #region StopTurboSound
    public void StopTurboSound() {
        
        LeanTween.value(this.gameObject, turboSound.volume, 0f, 0.5f).setOnUpdate((float volume) => {
            turboSound.volume = volume;
        }).setOnComplete(()=> {
            turboSound.Stop();
        });
    } 
    #endregion

    #region UseFuel
        /// <summary>
        /// Subtracts burnRate × deltaTime; 0.2 per second at a 0.02 s step is 0.004. The tank is
        /// flagged empty only on the call after it reaches zero or below, and it stays empty until
        /// SetCar runs again.
        /// </summary>
        public void UseFuel (float burnRate) {
            if (!isEnoughFuel) {
                return;
            }

            if (fuelAmount > 0f) {
                fuelAmount -= burnRate * Time.deltaTime;
            } else {
                fuelAmount = 0f;
                isEnoughFuel = false;
                direction = 0;
                LevelController.Instance.ShowNoFuelText ();
            }
        }
    #endregion

    #region UseTurbo
        /// <summary>
        /// The drain uses turboBurnRate, which SetCar never changes; with maxTurboAmount 20 and a
        /// rate of 1, that is 20 seconds of boost. Running out also turns the boost off and stops
        /// the thruster effect.
        /// </summary>
        public void UseTurbo () {
            if (!isEnoughTurbo) {
                return;
            }

            if (turboAmount > 0f) {
                turboAmount -= turboBurnRate * Time.deltaTime;
            } else {

                if(thrusterParticleSystem.isPlaying) {
                    thrusterParticleSystem.Clear ();
                    thrusterParticleSystem.Stop ();
                    if(GameData.IsSoundsEnabled) {
                        StopTurboSound();
                    }
                }

                turboAmount = 0f;
                isEnoughTurbo = false;
                isTurboEnabled = false;
                LevelController.Instance.ShowNoTurboText ();
            }
        }
    #endregion
}
