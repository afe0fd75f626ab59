using UnityEngine;
using NPC;

public class CameraTargetControl : MonoBehaviour
{
	public float Acceleration = 5.0f;
	public float BrakeTime = 1.0f;
	
	public bool CameraAutoAdjust = true; // as soon as camera reaches its max values it cannot get any further
	
	public Vector3 CameraMin = new Vector3(-85.0f, 20.0f, -60.0f);
	public Vector3 CameraMax = new Vector3(35.0f, 50.0f, 100.0f);

	public float MinPitch = 35.0f;
	public float MaxPitch = 60.0f;
	
	public enum CameraEvent { START, ACTIVE, END }
	
	// public members
	public bool DisableMovement
	{
		get { return disableMovement; }
		set 
		{ 
			disableMovement = value;
			
			if(disableMovement)
			{
				StopAllMovement();
			}
		}
	}
	
	// an atmo sounds folder has to be handeled with pos offset
	public Transform atmoSoundsFolder = null;
	
	public bool IsBusy // keyboard / mouse input / AI control command start tracking to target
	{
		get { return (interpolation < 1.0f); }
	}
	// private members
	private bool disableMovement = false;

	private float atmoDefaultHeight = 0.0f;
	private bool modifyAtmoHeight = false;
	private Camera activeCamera = null;

	private float cameraHeading;
	private float cameraMaxSpeed;
	private Vector3 cameraMove;
	private Vector3 lastCameraMove;
	
	private Vector3 cameraPosition = Vector3.zero;
	private Quaternion cameraRotation = Quaternion.identity;
	
	private WorldPoint freeCameraTM;
	private WorldPoint currTM, nextTM;
	private float interpolation;

	private Vector2 moveScaleFactor = new Vector2(1.0f, 1.0f);
		
	private void Awake()
	{
		activeCamera = Camera.main;
		cameraPosition = activeCamera.transform.position;
		cameraRotation = activeCamera.transform.rotation;
		cameraHeading = activeCamera.transform.localEulerAngles.y;
		
		UpdateDynamicPitch(-1.0f);

		freeCameraTM = new WorldPoint(cameraPosition, cameraRotation);
		currTM = freeCameraTM;
		nextTM = currTM;
		interpolation = 1;
		
		DisableMovement = false;
		
		moveScaleFactor.x = 1024.0f / Screen.width;
		moveScaleFactor.y = 768.0f / Screen.height;
	}

	// nothing to do with just moving the camera, but here is the best place to implement it, because 
	// of the existing camera reference, updates and visibility in WorldView
	public void InitAtmoOffset()
	{
		if(atmoSoundsFolder != null)
		{
			atmoDefaultHeight = atmoSoundsFolder.position.y;
			modifyAtmoHeight = true;
		}
	}
	
	public void ResetAtmoOffset()
	{
		if(modifyAtmoHeight)
		{
			modifyAtmoHeight = false;
			
			Vector3 pos = atmoSoundsFolder.position;
			pos.y = atmoDefaultHeight;
			atmoSoundsFolder.position = pos;
		}
	}

	public void UpdateCamera(float timeStep)
	{
		// test pitch percentage
		float fT = (cameraPosition.y - CameraMin.y) / (CameraMax.y - CameraMin.y);
		fT = Mathf.Clamp01(fT);

		// assure that the camera moves along it's local axis
	
		UpdateMovement(timeStep);
		UpdateCameraMovement(timeStep);

		if(!DisableMovement && !IsBusy)
		{
			// update dynamic pitch
			UpdateDynamicPitch(fT);
		}
		
		if(CameraAutoAdjust)
		{
			ConfineCamera();
		}

		UpdateCameraTransform(timeStep);
	}
	
	// dynamic pitch
	private void UpdateDynamicPitch(float fT)
	{
		float pitch = CalculatePitch(fT);

		cameraRotation = Quaternion.Euler(pitch, cameraHeading, 0.0f);
	}
	
	private float CalculatePitch(float fT)
	{
		if(fT < 0.0f)
		{
			fT = (cameraPosition.y - CameraMin.y) / (CameraMax.y - CameraMin.y);
			fT = Mathf.Clamp01(fT);			
		}
		
		return MinPitch + fT * (MaxPitch - MinPitch);
	}
	
	private void UpdateMovement(float dtime)
	{
		if(interpolation < 1.0f)
		{
			interpolation += dtime;
			interpolation = Mathf.Clamp01(interpolation);

			// interpolate 
			float t = interpolation;
			Vector3 pos = Vector3.Lerp(currTM.pos, nextTM.pos, t);
			Quaternion rot = Quaternion.Slerp(currTM.rot, nextTM.rot, t);	
		
			// update current camera 
			cameraPosition = pos;
			cameraRotation = rot;

			if(interpolation >= 1.0f)
			{
				currTM = nextTM;
			}
		}
	}
	
	public void SetTarget(WorldPoint worldPoint)
	{
		StopAllMovement();
		
		nextTM = worldPoint;

		interpolation = 0.0f;
	}

	public void AlignFreeCameraToTargetPosition()
	{
		float dist = freeCameraTM.pos.y;

		// calculate new position
		float deg = CalculatePitch(-1.0f);
		float rad = Mathf.Deg2Rad * deg;
		float groundDistance = dist / Mathf.Tan(rad);
		Vector3 delta = Vector3.forward * groundDistance;
		
		Quaternion q = Quaternion.Euler(0.0f, cameraHeading, 0.0f);
		delta = q * delta;
		
		freeCameraTM.pos = nextTM.pos - delta;
		freeCameraTM.pos.y = dist;
	}
	
	public void SetToTargetPosition()
	{
		if(interpolation < 1)
		{
			StopAllMovement();

			cameraPosition = nextTM.pos;
			cameraRotation = nextTM.rot;
			
			interpolation = 1;
			currTM = nextTM;
		}
	}
	
	public void InvalidateTarget()
	{
		SetTarget(freeCameraTM);
	}

	//
	//	Controls
	//
	
	public void Move(Vector2 data, CameraEvent type)
	{
		// Y value is ended by directive, but X and Z direction are ended by magnitude value
		// -> Setting an exact endvalue of magnitude is a kind of unreachable value
		// -> smallest movement end leads to several cancels not movement cancel
		
		if(interpolation < 1.0f || DisableMovement)
		{
			return;
		}
		
		switch(type)
		{
		case CameraEvent.START:
			cameraMove.x = 0.0f;
			cameraMove.z = 0.0f;
			break;
		case CameraEvent.ACTIVE:
			// x data value depends on aspect
			cameraMove.x = -data.x;
			cameraMove.z = -data.y;
			break;
		case CameraEvent.END:
			cameraMove.x = 0.0f;
			cameraMove.z = 0.0f;
			break;
		}
	}

	public void StopMovement()
	{
		cameraMove.x = 0.0f;
		cameraMove.z = 0.0f;
		lastCameraMove.x = 0.0f;
		lastCameraMove.z = 0.0f;
	}

	public void ChangeHeight(float data, CameraEvent type)
	{
		// Y value is ended by directive, but X and Z direction are ended by magnitude value
		// -> Setting an exact endvalue of magnitude is a kind of unreachable value
		// -> smallest movement end leads to several cancels not movement cancel
		
		if(interpolation < 1.0f || DisableMovement)
		{
			return;
		}
		
		switch(type)
		{
		case CameraEvent.START:
			cameraMove.y = 0.0f;
			break;
		case CameraEvent.ACTIVE:
			cameraMove.y = -data;
			break;
		case CameraEvent.END:
			cameraMove.y = 0.0f;
			break;
		}
	}

	//
	//	Controls
	//
	
	void UpdateCameraMovement(float timeStep)
	{
		Quaternion movementSpace = Quaternion.Euler(0.0f, cameraHeading, 0.0f);
		
		Vector3 movement = Vector3.zero;
		if(cameraMove.sqrMagnitude > 0.0f)
		{
			lastCameraMove = cameraMove;
			movement.x = cameraMove.x * Acceleration * moveScaleFactor.x;
			movement.y = cameraMove.y * Acceleration;
			movement.z = cameraMove.z * Acceleration * moveScaleFactor.y;
		}
		else if(lastCameraMove.sqrMagnitude > 0.0f)
		{
			lastCameraMove *= BrakeTime;
			if(Mathf.Approximately(lastCameraMove.sqrMagnitude, 0.0f))
			{
				lastCameraMove = Vector3.zero;
			}

			movement = lastCameraMove * Acceleration;
		}
		
		// no movement needed -> return
		if(movement.sqrMagnitude <= 0.0f)
		{
			return;
		}
		
		movement = movementSpace * movement;

		cameraPosition += movement * timeStep;
		freeCameraTM.Set(cameraPosition, cameraRotation);
	}
	
	private void StopAllMovement()
	{
		cameraMove = Vector3.zero;
		lastCameraMove = Vector3.zero;
	}
	
	private void ConfineCamera()
	{
		Vector3 clampedCamPos = cameraPosition;		
		if(!DisableMovement && !IsBusy)
		{
			// clamp camera position in defined world
			clampedCamPos.x = Mathf.Clamp(clampedCamPos.x, CameraMin.x, CameraMax.x);
			clampedCamPos.y = Mathf.Clamp(clampedCamPos.y, CameraMin.y, CameraMax.y);
			clampedCamPos.z = Mathf.Clamp(clampedCamPos.z, CameraMin.z, CameraMax.z);
		}
		
		// stop movement into specific direction if max camera position reached
		if(clampedCamPos.x != cameraPosition.x)
		{
			cameraMove.x = 0.0f;
		}
		
		if(clampedCamPos.y != cameraPosition.y)
		{
			cameraMove.y = 0.0f;
		}
				
		if(clampedCamPos.z != cameraPosition.z)
		{
			cameraMove.z = 0.0f;
		}
		
		cameraPosition = clampedCamPos;
	}
	
	private void UpdateCameraTransform(float dtime)
	{
		activeCamera.transform.position = cameraPosition;
		activeCamera.transform.rotation = cameraRotation;
		
		if(modifyAtmoHeight)
		{
			Vector3 pos = atmoSoundsFolder.position;
			pos.y = cameraPosition.y;
			atmoSoundsFolder.position = pos;
		}
	}
	
	public void SetPosition(Vector3 position)
	{
		if(cameraPosition != position)
		{
			cameraPosition = position;
			UpdateDynamicPitch(-1.0f);
			ConfineCamera();
			UpdateCameraTransform(0.0f);
		}
	}
	
	public Vector3 GetPosition()
	{
		return cameraPosition;
	}
}
