/*
 * Drives a wheel-collider car from steering, throttle, foot-brake and handbrake inputs, with each
 * call to Move running one full step. Move first copies wheel collider poses to the meshes and
 * records front and rear wheel rotations for network sync. It then steers wheels 0 and 1, applies
 * drive and braking, caps speed and applies the handbrake to wheels 2 and 3. Next it updates gear
 * and revs for sound, adds downforce, and lets traction control adjust m_CurrentTorque for the
 * next call. Remote copies apply the synced rotations through SetFrontWheelsRot and
 * SetRearWheelsRot, and the vehicle's enter and exit events stop the rigidbody.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{

	public class BaseVehicleController : MonoBehaviour, IBaseVehicleController
	{
		[SerializeField] private CarDriveType m_CarDriveType = CarDriveType.FourWheelDrive;
		[SerializeField] private WheelCollider[] m_WheelColliders;
		[SerializeField] private GameObject[] m_WheelMeshes;
		[SerializeField] private Vector3 m_CentreOfMassOffset;
		[SerializeField] private float m_MaximumSteerAngle;
		[Range(0, 1)] [SerializeField] private float m_SteerHelper; // 0 is raw physics , 1 the car will grip in the direction it is facing
		[Range(0, 1)] [SerializeField] private float m_TractionControl; // 0 is no traction control, 1 is full interference
		[SerializeField] private float m_FullTorqueOverAllWheels;
		[SerializeField] private float m_ReverseTorque;
		[SerializeField] private float m_MaxHandbrakeTorque;
		[SerializeField] protected float m_Downforce = 100f;
		[SerializeField] private float m_Topspeed = 200;
		/// <summary>
		/// Static, so one gear count is shared by every controller.
		/// </summary>
		[SerializeField] private static int NoOfGears = 5;
		[SerializeField] private float m_RevRangeBoundary = 1f;
		[SerializeField] private float m_SlipLimit;
		[SerializeField] private float m_BrakeTorque;

		private Quaternion[] m_WheelMeshLocalRotations;
		private Vector3 m_Prevpos, m_Pos;
		private float m_SteerAngle;
		private int m_GearNum;
		private float m_GearFactor;
		private float m_OldRotation;
		private float m_CurrentTorque;
		protected Rigidbody m_Rigidbody;
		private const float k_ReversingThreshold = 0.01f;

		private IVehicle _vehicle;

		private float currentKPH;
		public float SpeedKPH
		{
			get { return currentKPH; }
		}

		private float revs;
		public float Revs { get { return revs; } }
		public void ResetRevs()
		{
			revs = 0;
		}

		private float accelInput;
		public float AccelInput { get { return accelInput; } }
		public void ResetAccelInput()
		{
			accelInput = 0;
		}

		public virtual bool IsMove
		{
			get { return SpeedKPH > 0; }
		}

		private Vector3 frontWheelsRot;

		public Vector3 FrontWheelsRot
		{
			get { return frontWheelsRot; }
		}

		private float rearWheelsRot;

		public float RearWheelsRot
		{
			get { return rearWheelsRot; }
		}

		/// <summary>
		/// Needs at least two meshes; both front meshes get the same rotation.
		/// </summary>
		public void SetFrontWheelsRot(Vector3 val)
		{
			frontWheelsRot = val;
			if (m_WheelMeshes.Length > 1)
			{
				m_WheelMeshes[0].transform.localRotation = Quaternion.Euler(val);
				m_WheelMeshes[1].transform.localRotation = m_WheelMeshes[0].transform.localRotation;
			}
		}

		/// <summary>
		/// Needs at least four meshes; both rear meshes get the same X rotation.
		/// </summary>
		public void SetRearWheelsRot(float val)
		{
			rearWheelsRot = val;
			if (m_WheelMeshes.Length > 3)
			{
				m_WheelMeshes[2].transform.localRotation = Quaternion.Euler(val, 0, 0);
				m_WheelMeshes[3].transform.localRotation = m_WheelMeshes[2].transform.localRotation;
			}
		}
		#region Move
		public virtual void Move(float steering, float accel, float footbrake, float handbrake)
		{
			var numWheels = m_WheelColliders.Length;
			for (var i = 0; i < numWheels; i++)
			{
                Quaternion quat;
				Vector3 position;
				m_WheelColliders[i].GetWorldPose(out position, out quat);
                if (m_WheelMeshes.Length > 0 && i < m_WheelMeshes.Length)
                {
                    var meshTransform = m_WheelMeshes[i];
                    meshTransform.transform.position = position;
                    meshTransform.transform.rotation = quat;
					// Mesh 0 and mesh 2 stand for the front and rear pairs in the synced
					// rotations.
					if (i == 0)
					{
						frontWheelsRot = meshTransform.transform.localRotation.eulerAngles;
					}
					else if (i == 2)
					{
						rearWheelsRot = meshTransform.transform.localRotation.eulerAngles.x;
					}
				}
			}

			// When tilted more than 10 degrees from upright, throttle is cut.
			float angle = Vector3.Angle(Vector3.up, transform.up);
			if (angle > 10)
			{
				accel = 0;
			}

			steering = Mathf.Clamp(steering, -1, 1);
			accelInput = Mathf.Clamp(accel, 0, 1);
			// Only a negative footbrake counts, turned positive: -0.6 becomes 0.6, and any
			// positive value becomes 0.
			footbrake = -1 * Mathf.Clamp(footbrake, -1, 0);
			handbrake = Mathf.Clamp(handbrake, 0, 1);

			//Set the steer on the front wheels.
			//Assuming that wheels 0 and 1 are the front wheels.
			m_SteerAngle = steering * m_MaximumSteerAngle;
			// Steering 0.5 with a 30 degree maximum gives 15 degrees on both front wheels.
			if (numWheels > 0)
				m_WheelColliders[0].steerAngle = m_SteerAngle;
			if (numWheels > 1)
				m_WheelColliders[1].steerAngle = m_SteerAngle;

			// ApplyDrive reads currentKPH from the previous call's CapSpeed, while gear and revs
			// use the value just measured.
			SteerHelper();
			ApplyDrive(accelInput, footbrake);
			CapSpeed();

			//Set the handbrake.
			//Assuming that wheels 2 and 3 are the rear wheels.
			if (handbrake > 0f)
			{
				// Written only while the handbrake is held. Start replaces m_MaxHandbrakeTorque
				// with float.MaxValue, so the torque here is handbrake times float.MaxValue.
				var hbTorque = handbrake * m_MaxHandbrakeTorque;
				if (numWheels > 2)
					m_WheelColliders[2].brakeTorque = hbTorque;
				if (numWheels > 3)
					m_WheelColliders[3].brakeTorque = hbTorque;
			}


			CalculateRevs();
			GearChanging();

			AddDownForce();
			TractionControl();
		}

		#endregion

		protected virtual void Awake()
		{
			m_Rigidbody = GetComponent<Rigidbody>();

			// Requires an IVehicle on the same object; its InVehicle and OutVehicle events stop
			// the rigidbody.
			_vehicle = GetComponent<IVehicle>();
            _vehicle.InVehicle += OnInVehicle;
            _vehicle.OutVehicle += OnOutVehicle;
        }

		protected virtual void OnInVehicle(object sender, EventArgs e)
        {
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
        }

        protected virtual void OnOutVehicle(object sender, EventArgs e)
        {
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
            // Also zeroes the speed reading, so gear and revs logic sees a stopped car.
            currentKPH = 0;
        }

		// Use this for initialization
		private void Start()
		{
			var numWheels = m_WheelMeshes.Length;
			m_WheelMeshLocalRotations = new Quaternion[numWheels];
			for (int i = 0; i < numWheels; ++i)
			{
				m_WheelMeshLocalRotations[i] = m_WheelMeshes[i].transform.localRotation;
			}
			if (m_WheelColliders.Length > 0)
				m_WheelColliders[0].attachedRigidbody.centerOfMass = m_CentreOfMassOffset;
			m_MaxHandbrakeTorque = float.MaxValue;
			// Traction control starts with reduced torque: 1000 full torque at 0.5 gives 500,
			// which AdjustTorque then moves up or down.
			m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl * m_FullTorqueOverAllWheels);
		}

		/// <summary>
		/// Gear bands are equal slices of top speed. With top speed 200 and 5 gears, 90 km/h gives
		/// 0.45, which is above gear 1's upper limit of 0.4, so the gear becomes 2; at most one
		/// step is taken per call.
		/// </summary>
		private void GearChanging()
		{
			float f = Mathf.Abs(currentKPH / m_Topspeed);
			float upgearlimit = (1 / (float)NoOfGears) * (m_GearNum + 1);
			float downgearlimit = (1 / (float)NoOfGears) * m_GearNum;

			if (m_GearNum > 0 && f < downgearlimit)
			{
				m_GearNum--;
			}

			if (f > upgearlimit && (m_GearNum < (NoOfGears - 1)))
			{
				m_GearNum++;
			}
		}

		/// <summary>
		/// Eases out: 0.4 gives 0.64.
		/// </summary>
		private static float CurveFactor(float factor)
		{
			return 1 - (1 - factor) * (1 - factor);
		}
		// unclamped version of Lerp, to allow value to exceed the from-to range
		private static float ULerp(float from, float to, float value)
		{
			return (1.0f - value) * from + value * to;
		}

		private void CalculateGearFactor()
		{
			float f = (1 / (float)NoOfGears);
			// gear factor is a normalised representation of the current speed within the current gear's range of speeds. 
			// We smooth towards the 'target' gear factor, so that revs don't instantly snap up or down when changing gear.
			var targetGearFactor = Mathf.InverseLerp(f * m_GearNum, f * (m_GearNum + 1), Mathf.Abs(currentKPH / m_Topspeed));
			// At a 0.02 s frame, this closes 10% of the gap per call.
			m_GearFactor = Mathf.Lerp(m_GearFactor, targetGearFactor, Time.deltaTime * 5f);
		}


		private void CalculateRevs()
		{
			// calculate engine revs (for display / sound)
			// (this is done in retrospect - revs are not used in force/power calcs)
			CalculateGearFactor();
			// Gear 2 of 5 with boundary 1 gives a factor of 0.4 and a range of 0.64 to 1, so revs
			// run from 0.64 to 1 as the gear factor rises.
			var gearNumFactor = m_GearNum / (float)NoOfGears;
			var revsRangeMin = ULerp(0f, m_RevRangeBoundary, CurveFactor(gearNumFactor));
			var revsRangeMax = ULerp(m_RevRangeBoundary, 1f, gearNumFactor);
			revs = ULerp(revsRangeMin, revsRangeMax, m_GearFactor);
		}


		protected void CapSpeed()
		{
			// Converts m/s to km/h; above top speed, the velocity is rescaled to exactly top
			// speed, keeping its direction.
			currentKPH = m_Rigidbody.velocity.magnitude * 3.6f;
			if (currentKPH > m_Topspeed)
			{
				m_Rigidbody.velocity = (m_Topspeed / 3.6f) * m_Rigidbody.velocity.normalized;
			}
		}


		private void ApplyDrive(float accel, float footbrake)
		{

			var thrustTorque = 0f;
			var numWheels = m_WheelColliders.Length;
			switch (m_CarDriveType)
			{
				case CarDriveType.FourWheelDrive:
					// Four-wheel drive splits torque into quarters over all wheels; the two-wheel
					// modes give half to each driven wheel and only if enough colliders exist.
					thrustTorque = accel * (m_CurrentTorque / 4f);
					for (int i = 0; i < numWheels; ++i)
					{
						m_WheelColliders[i].motorTorque = thrustTorque;
					}
					break;

				case CarDriveType.FrontWheelDrive:
					thrustTorque = accel * (m_CurrentTorque / 2f);
					if (m_WheelColliders.Length > 1)
					{
						m_WheelColliders[0].motorTorque = m_WheelColliders[1].motorTorque = thrustTorque;
					}
					break;

				case CarDriveType.RearWheelDrive:
					thrustTorque = accel * (m_CurrentTorque / 2f);
					if (m_WheelColliders.Length > 3)
					{
						m_WheelColliders[2].motorTorque = m_WheelColliders[3].motorTorque = thrustTorque;
					}
					break;
			}

			for (int i = 0; i < numWheels; ++i)
			{
				// When moving forward above 5 km/h within 50 degrees of facing, footbrake brakes
				// and zero footbrake releases the brakes. Otherwise a held footbrake releases the
				// brakes and replaces drive torque with reverse torque.
				if (currentKPH > 5 && Vector3.Angle(transform.forward, m_Rigidbody.velocity) < 50f)
				{
					m_WheelColliders[i].brakeTorque = m_BrakeTorque * footbrake;
				}
				else if (footbrake > 0)
				{
					m_WheelColliders[i].brakeTorque = 0f;
					m_WheelColliders[i].motorTorque = -m_ReverseTorque * footbrake;
				}
			}
		}


		private void SteerHelper()
		{
			var numWheels = m_WheelColliders.Length;
			for (int i = 0; i < numWheels; ++i)
			{
				WheelHit wheelhit;
				m_WheelColliders[i].GetGroundHit(out wheelhit);
				// Returns before updating m_OldRotation, so the next grounded call compares
				// against an older heading.
				if (wheelhit.normal == Vector3.zero)
					return; // wheels arent on the ground so dont realign the rigidbody velocity
			}

			// this if is needed to avoid gimbal lock problems that will make the car suddenly shift direction
			if (Mathf.Abs(m_OldRotation - transform.eulerAngles.y) < 10f)
			{
				// Turns velocity by the m_SteerHelper fraction of this call's yaw change: a 4
				// degree turn at 0.5 rotates velocity by 2 degrees.
				var turnadjust = (transform.eulerAngles.y - m_OldRotation) * m_SteerHelper;
				Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
				m_Rigidbody.velocity = velRotation * m_Rigidbody.velocity;
			}
			m_OldRotation = transform.eulerAngles.y;
		}
		#region SteerHelper

		// this is used to add more grip in relation to speed
		protected void AddDownForce()
		{
			// Pushes along the car's local down axis, scaled by speed in m/s.
			if (m_WheelColliders.Length > 0)
				m_WheelColliders[0].attachedRigidbody.AddForce(-transform.up * m_Downforce *
				                                               m_WheelColliders[0].attachedRigidbody.velocity.magnitude);
		}
		#endregion

		private void TractionControl()
		{
			var numWheels = m_WheelColliders.Length;
			WheelHit wheelHit;

			switch (m_CarDriveType)
			{
				// Only the driven wheels' forward slip is checked, and four-wheel drive calls
				// AdjustTorque once per wheel.
				case CarDriveType.FourWheelDrive:
					for (int i = 0; i < numWheels; ++i)
					{
						m_WheelColliders[i].GetGroundHit(out wheelHit);

						AdjustTorque(wheelHit.forwardSlip);
					}
					break;

				case CarDriveType.RearWheelDrive:
					if (m_WheelColliders.Length > 2)
					{
						m_WheelColliders[2].GetGroundHit(out wheelHit);
						AdjustTorque(wheelHit.forwardSlip);
					}
					if (m_WheelColliders.Length > 3)
					{
						m_WheelColliders[3].GetGroundHit(out wheelHit);
						AdjustTorque(wheelHit.forwardSlip);
					}
					break;

				case CarDriveType.FrontWheelDrive:
					if (m_WheelColliders.Length > 0)
					{
						m_WheelColliders[0].GetGroundHit(out wheelHit);
						AdjustTorque(wheelHit.forwardSlip);
					}
					if (m_WheelColliders.Length > 1)
					{
						m_WheelColliders[1].GetGroundHit(out wheelHit);
						AdjustTorque(wheelHit.forwardSlip);
					}
					break;
			}
		}


		private void AdjustTorque(float forwardSlip)
		{
			// Each slipping wheel lowers torque by 10 × m_TractionControl, and lowering stops once
			// torque goes negative. Otherwise torque rises by the same step up to full torque, so
			// a m_TractionControl of 0 leaves torque unchanged.
			if (forwardSlip >= m_SlipLimit && m_CurrentTorque >= 0)
			{
				m_CurrentTorque -= 10 * m_TractionControl;
			}
			else
			{
				m_CurrentTorque += 10 * m_TractionControl;
				if (m_CurrentTorque > m_FullTorqueOverAllWheels)
				{
					m_CurrentTorque = m_FullTorqueOverAllWheels;
				}
			}
		}
	}
}
