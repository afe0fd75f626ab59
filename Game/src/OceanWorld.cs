/*
 * Runs the ocean scene each frame. It reads the heading from OceanMesh and sets the camera's clip
 * plane and fog from the mesh depth. It takes player input or runs the autopilot, steps the boat,
 * and feeds the boat's speed and turn back into the mesh. It then moves the world position and
 * updates fuel, the DolfinControl pair, the sun and the scenery. Autopilot modes start near the
 * map edge, on empty fuel or when a location is reached, and event handlers that return true keep
 * them running. OnGUI draws the speed selector, the map with its markers, and alert text.
 */
using UnityEngine;

public class OceanWorld : MonoBehaviour {

	public delegate bool OceanLocationReached(OceanLocation oceanLocation);
	public delegate bool FuelEmpty();

	public event OceanLocationReached OnOceanLocationReached;
	public event FuelEmpty OnFuelEmpty;

	public bool UseTiltSensor = true;

	#region World Coordinates
	public float MapToWorldScale = 1f; // Map-Factor scale MapCoords -> WorldCoords
	#endregion
	
	#region Map Textures
	public Texture2D Map; // Islands
	public Texture2D BoatMarker;
	#endregion
	
	#region Light Source
	public Light SunLight;
	private Vector3 sunRotation;
	#endregion
	
	#region Fog
	public Color FogColor;
	#endregion
	
	#region World Bounds
	public float Border = 10f;
	#endregion
	
	#region Player Starting Values
	public Vector2 StartPosition = Vector2.zero;

	private enum AutopilotMode {
		NONE, 
		AVOID_BORDER, 
		APPROACH_LOCATION,
		BRAKE
	}
	#endregion

	public bool LockAutopilot {
		get;
		set;
	}
	
	public Vector2 dolfinOffset;

	public GUISkin skin;
	
	private OceanBoat.SpeedSetting speed = OceanBoat.SpeedSetting.Idle;
	private OceanMesh oceanMesh;
	
	private float currTurn;
	private Quaternion qWorld = Quaternion.identity;
	private Vector2 worldLocation = Vector2.zero;
	/// <summary>
	/// Set in Start from the map size and centred on the origin; e.g. a 256×128 map at scale 1
	/// spans x -128..128 and y -64..64.
	/// </summary>
	private Rect worldSize = new Rect();
	
	#region Boat
	private float distanceToBorder;
	private AutopilotMode autoPilot;
	
	private OceanBoat oceanBoat;
	/// <summary>
	/// Taken from OceanMesh.Heading each frame, so it is the negated texture rotation.
	/// </summary>
	private float currHeading; // degree
	#endregion
	
	#region Camera
	private Camera oceanCamera;
	#endregion

	#region Scenery + Locations
	private OceanScenery scenery;
	private OceanLocation reachedLocation;
	#endregion

	#region Extentsions
	private FuelConsumption fuelConsumption;
	private CinemaBars cinemaBars;
	private DolfinControl[] dolfins;
	#endregion

	// Use this for initialization
	void Start () {
		if(Application.isEditor) {
			UseTiltSensor = false;
		}

		worldSize.x = -0.5f * Map.width * MapToWorldScale;
		worldSize.y = -0.5f * Map.height * MapToWorldScale;
		worldSize.width = MapToWorldScale * Map.width;
		worldSize.height = MapToWorldScale * Map.height;
		
		oceanMesh = GetComponent<OceanMesh>();

		oceanBoat = GetComponent<OceanBoat>();

		fuelConsumption = GetComponent<FuelConsumption>();
		cinemaBars = GetComponent<CinemaBars>();

		currTurn = 0f;
		speed = OceanBoat.SpeedSetting.Idle;
		currHeading = 0f;
		
		if(SunLight != null) {
			sunRotation = SunLight.transform.localEulerAngles;
		}

		scenery =  FindObjectOfType(typeof(OceanScenery)) as OceanScenery;
		reachedLocation = null;

		// init camera
		oceanCamera = Camera.main;
		// adjust position + rotation
		GameObject cameraTransformObj = GameObject.Find("OceanCameraTransform");
		if(cameraTransformObj != null) {
			oceanCamera.transform.position = cameraTransformObj.transform.position;
			oceanCamera.transform.rotation = cameraTransformObj.transform.rotation;
		}
		
		// init everything
		oceanBoat.Init(oceanCamera);

		if(fuelConsumption != null && fuelConsumption.enabled) {
			fuelConsumption.OnBoatInit();
		}

		worldLocation = StartPosition;
		// Scenery receives the start position before its first update, so reaches there count at
		// once.
		scenery.Init(worldLocation, currHeading);

		LockAutopilot = false;
	}

	public void EnableDolfins(DolfinControl dolfinLeft, DolfinControl dolfinRight) {
		dolfins = new DolfinControl[2];

		dolfins[0] = dolfinLeft;
		dolfins[1] = dolfinRight;
		
		foreach(DolfinControl d in dolfins) {
			if(!d.gameObject.activeSelf) {
				d.gameObject.SetActive(true);
			}
			
			d.LinkToOcean(this.transform);
		}
		// The two are placed as mirror images across x.
		dolfins[0].transform.localPosition = new Vector3(dolfinOffset.x, 0f, dolfinOffset.y);
		dolfins[1].transform.localPosition = new Vector3(-dolfinOffset.x, 0f, dolfinOffset.y);
	}

	public void RemoveDolfins() {
		if(dolfins != null) {
			foreach(DolfinControl d in dolfins) {
				d.LinkToOcean(null);
			}

			dolfins = null;
		}
	}

	// Update is called once per frame
	void Update () {
		// update projection
		if(oceanMesh != null) {
			currHeading = oceanMesh.Heading;
			
			float maxDist = oceanMesh.ZDepth;
			// Clip plane and fog follow the farthest mesh row; e.g. ZDepth 2.46 gives fog from
			// 1.23 to 2.46.
			oceanCamera.farClipPlane = maxDist;
			oceanCamera.backgroundColor = FogColor;
			
			RenderSettings.fog = true;
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogStartDistance = maxDist * 0.5f;
			RenderSettings.fogEndDistance = maxDist;
			RenderSettings.fogColor = FogColor;
		}
		
		// Input or autopilot sets currTurn and speed before the boat is stepped below.
		switch(autoPilot) {
		case AutopilotMode.NONE:
			UpdateInput();
			break;
		default:
			// LockAutopilot pauses the autopilot's steering and checks without leaving the mode.
			if(! LockAutopilot) {
				ExecuteAutopilot();
			}
			break;
		}
		
		if(oceanBoat != null) {
			oceanBoat.UpdateBoat(Time.deltaTime, speed, currTurn);
			
			float currSpeed = oceanBoat.Speed;
			float currTexTurn = oceanBoat.Turn;
			if(oceanMesh != null) {
				oceanMesh.UpdateMovement(currSpeed, currTexTurn, Time.deltaTime);
			}
			
			// update update world coordinate
			qWorld = Quaternion.Euler(0f, currHeading, 0f);
			
			Vector3 worldMove = new Vector3(0f, 0f, currSpeed * Time.deltaTime);
			worldMove = qWorld * worldMove;
			worldLocation.x += worldMove.x;
			worldLocation.y += worldMove.z;
			
			// petrol consumption
			if(fuelConsumption != null && fuelConsumption.enabled) {
				float relativeSpeed = oceanBoat.GetRelativeSpeedSetting();
				fuelConsumption.SetRelativeSpeed(relativeSpeed);
			}

			// dolfins
			if(dolfins != null) {
				UpdateDolfins(oceanBoat.RelSpeed, oceanBoat.RelTurn);
			}
		}
		
		// update light
		if(SunLight != null) {
			Vector3 rotation = sunRotation;
			
			// The sun yaw is offset from its starting rotation by the heading.
			rotation.y -= currHeading;
			
			SunLight.transform.localEulerAngles = rotation;
		}

		CalculateDistanceToBorder();
		if(autoPilot == AutopilotMode.NONE) {
			// Outside the world, distanceToBorder is -1, which is also below Border, so the border
			// autopilot starts. The fuel check runs only when the border does not trigger.
			if(distanceToBorder < Border) {
				EnableAutopilot(AutopilotMode.AVOID_BORDER);
			}
			else if(fuelConsumption != null && fuelConsumption.IsEmpty) {
				currTurn = 0f;
				speed = OceanBoat.SpeedSetting.Idle;
				oceanBoat.SwitchMotorOff();
				EnableAutopilot(AutopilotMode.BRAKE);
			}
		}

		if(scenery != null) {
			// Locations are updated before SetPosition, so they use the position stored in the
			// previous frame.
			scenery.UpdateOceanLocations();
			if(oceanMesh != null) {
				scenery.SetViewDistance(oceanMesh.ZDepth);
			}

			scenery.SetPosition(worldLocation, currHeading);

			// A new location is polled only while none is held.
			if(null == reachedLocation) {
				OceanLocation reached = scenery.PollReachedLocation();
				if(reached != null) {
					reachedLocation = reached;
					currTurn = 0f;
					speed = OceanBoat.SpeedSetting.Idle;

					EnableAutopilot(AutopilotMode.APPROACH_LOCATION);
				}
			}
		}
	}

	private void EnableAutopilot(AutopilotMode mode) {
		// Repeating the current mode is a no-op, so the bars do not fade again.
		if(autoPilot == mode) 
			return;
		
		if(cinemaBars != null) {
			cinemaBars.StartFading(2f);
		}

		if(fuelConsumption != null) {
			// Fuel use stops during the autopilot and resumes in DisableAutopilot.
			fuelConsumption.enabled = false;
		}

		autoPilot = mode;
		Debug.Log("Enable Autopilot: " + autoPilot);
	}
	
	private void DisableAutopilot() {
		if(autoPilot == AutopilotMode.NONE)
			return;
		
		Debug.Log("Disable Autopilot: " + autoPilot);
		
		if(cinemaBars != null) {
			cinemaBars.StartFading(-2f);
		}

		if(fuelConsumption != null) {
			fuelConsumption.enabled = true;
		}

		autoPilot = AutopilotMode.NONE;
	}
	
	private void ExecuteAutopilot() {
		switch(autoPilot) {
		case AutopilotMode.AVOID_BORDER:
			// Leaving needs 1.25·Border (12.5 for the default 10), so the mode does not flip on
			// and off at the threshold.
			if(distanceToBorder > 1.25f * Border) {
				DisableAutopilot();
			}
			else {
				Vector2 dir = -worldLocation;
				float targetHeading = Vector2.Angle(Vector2.up, dir);
				if(dir.x < 0f) {
					targetHeading = -targetHeading; // Angle is unsigned, headings west of north are negative
				}
				
				// The result is currHeading minus targetHeading, wrapped. The turn sign follows it
				// only past 25 degrees; e.g. target 45 and current 100 give 55, so currTurn =
				// +deltaTime.
				float heading = Mathf.DeltaAngle(targetHeading, currHeading);
				
				if(Mathf.Abs(heading) > 25f) {
					if(heading > 0f) {
						currTurn = Time.deltaTime;
					}
					else if(heading < 0f) {
						currTurn = -Time.deltaTime;
					}
				}
				else {
					currTurn = 0f;
				}
			}
			break;
		case AutopilotMode.APPROACH_LOCATION:
			if(HasBoatStopped()) {
				// With no handler, or when the handler returns false, the autopilot ends. When it
				// returns true, the mode stays and the event fires again each frame while the boat
				// is stopped. With several handlers, C# uses the last one's return value.
				if(OnOceanLocationReached != null && OnOceanLocationReached(reachedLocation)) {
				}
				else {
					DisableAutopilot();
				}
			}
			break;
		case AutopilotMode.BRAKE:
			if(fuelConsumption != null && fuelConsumption.IsEmpty) {
				if(HasBoatStopped()) {
					// Same rule as the location event: true keeps the brake mode, anything else
					// ends it.
					if(OnFuelEmpty != null && OnFuelEmpty()) {
					}
					else {
						DisableAutopilot();
					}
				}
			}
			break;
		}
	}

	private bool HasBoatStopped() {
		// Stopped means |Speed| ≤ 0.1; without a boat, it never counts as stopped.
		return oceanBoat != null ? Mathf.Abs(oceanBoat.Speed) <= 0.1f : false;
	}
	
	// change speed and rotation
	private void UpdateInput() {
		currTurn = 0f;

		float deltaTime = Time.deltaTime;

		if (Input.GetKey(KeyCode.LeftArrow)) {
			currTurn = -deltaTime;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			// When both arrows are held, the right arrow wins.
			currTurn = deltaTime;
		}

		if (UseTiltSensor) {
			float tilt = -Input.acceleration.x;
			// Tilt beyond ±0.2 overrides the keys; e.g. acceleration.x of -0.5 gives tilt 0.5 and
			// currTurn = 10·deltaTime.
			if ((tilt < -0.2) || (tilt > 0.2)) {
				currTurn = 20f * tilt * Time.deltaTime;
			}
		}
	}
	
	// calc smallest distance of p_x and p_y to a 'wall'
	private void CalculateDistanceToBorder() {
		// Outside the rectangle, the value is -1, which the border check in Update treats as too
		// close.
		if(worldSize.Contains(worldLocation)) {
			float dX1 = worldLocation.x - worldSize.xMin;
			float dX2 = worldSize.xMax - worldLocation.x;
			
			float dY1 = worldLocation.y - worldSize.yMin;
			float dY2 = worldSize.yMax - worldLocation.y;
			
			float dMinX = Mathf.Min(dX1, dX2);
			float dMinY = Mathf.Min(dY1, dY2);
			
			distanceToBorder = Mathf.Min(dMinX, dMinY);
		}
		else {
			distanceToBorder = -1f;
		}
	}
	
	private void OnGUI() {
		if(skin != null) {
			GUI.skin = skin;
		}

		if(null == cinemaBars || ! cinemaBars.IsActive)
			DrawBoatControls();
		ShowAlertMessage();
	}
	
	private void DrawBoatControls() {

		string[] descriptionsSpeed = { "R", "0", "1", "2", "3" };
		
		Rect speedRect = new Rect(0f, 0f, 0.1f * Screen.width, GUI.skin.button.normal.background.height * 4);

		speedRect.x = Screen.width - speedRect.width;
		speedRect.y = Screen.height - speedRect.height;

		// The grid returns the chosen position 0–4, which is cast straight to SpeedSetting, so the
		// label order must match the enum's numeric values.
		speed = (OceanBoat.SpeedSetting)GUI.SelectionGrid(speedRect, (int)speed, descriptionsSpeed, 1);
		
		if(Map != null) {
			// Maps are drawn 1.8 times larger on screens wider than 1280 pixels and placed in the
			// top-right corner.
			float zoom = Screen.width > 1280 ? 1.8f : 1f;

			Rect mapRect = new Rect(0f, 0f, Map.width * zoom, Map.height * zoom);
			mapRect.x = Screen.width - mapRect.width;
			GUI.DrawTexture(mapRect, Map);
			
			if(scenery != null) {
				float worldToMapScale = zoom / MapToWorldScale;
				scenery.DrawLocationMarker(mapRect, worldToMapScale);
			}

			if(BoatMarker != null) {
				Vector2 mapPosition;
				WorldToMapCoord(ref worldLocation, out mapPosition);

				mapPosition.x *= zoom;
				mapPosition.y *= zoom;
				
				mapPosition.x += mapRect.center.x;
				mapPosition.y += mapRect.center.y;

				Matrix4x4 backup = GUI.matrix;
				// The marker is rotated around its centre by the heading; GUI.matrix is restored
				// afterwards so later GUI is not rotated.
				GUIUtility.RotateAroundPivot(oceanMesh.Heading, mapPosition);
				
				mapPosition.x -= 0.5f * BoatMarker.width;
				mapPosition.y -= 0.5f * BoatMarker.height;
				
				Rect boatRect = new Rect(
					mapPosition.x, 
					mapPosition.y, 
					BoatMarker.width,
					BoatMarker.height);

				GUI.DrawTexture(boatRect, BoatMarker);

				GUI.matrix = backup;
			}
		}
	}

	private void ShowAlertMessage() {
		string msg = null;

		// Later checks overwrite earlier ones: fuel wins over a reached location, which wins over
		// the border.
		if(autoPilot == AutopilotMode.AVOID_BORDER) {
			msg = LocaMgr.GetLocaText("Menu.END_OF_WORLD");
		}

		if(reachedLocation != null) {
			msg = LocaMgr.GetLocaText(reachedLocation.ReachedMessage);
		}

		// The fuel message also shows in BRAKE mode, because the autopilot disables fuel
		// consumption.
		if(fuelConsumption != null && (fuelConsumption.enabled || autoPilot == AutopilotMode.BRAKE) && fuelConsumption.IsEmpty) {
			msg = LocaMgr.GetLocaText("Menu.OUT_OF_PETROL");
		}

		if(msg != null) {
			int oldDepth = GUI.depth;

			Rect messageRect = new Rect(0f, 0f, Screen.width, 0.1f * Screen.height);
			
			GUIContent c = new GUIContent(msg);
			
			Vector2 size = GUI.skin.label.CalcSize(c);
			// Centres the text in a band across the top tenth of the screen.
			messageRect.x = 0.5f * (messageRect.width - size.x);
			messageRect.y = 0.5f * (messageRect.height - size.y);
			
			GUI.depth = -2;
			GUI.Label(messageRect, c);
			GUI.depth = oldDepth;
		}
	}

	private void MapToWorldCoord(ref Vector2 map, out Vector2 world) {
		world.x = map.x * MapToWorldScale;
		world.y = map.y * MapToWorldScale;
	}
	
	private void WorldToMapCoord(ref Vector2 world, out Vector2 map) {
		map.x = world.x / MapToWorldScale;
		// World y is negated because GUI y grows downward.
		map.y = -world.y / MapToWorldScale;
	}

	private void UpdateDolfins(float speed, float turn) {
		float delay = 0f;

		for(int i = 0; i < dolfins.Length; ++i) {
			// A stopped boat gives SwimL, SwimR or IdleWater by turn sign. A moving boat gives
			// Swim below a relative speed of 0.5 and SwimFast above it.
			if(HasBoatStopped()) {
				if(turn < 0f)
					dolfins[i].ChangeStateDelayed(DolfinControl.State.SwimL, delay);
				else if(turn > 0f)
					dolfins[i].ChangeStateDelayed(DolfinControl.State.SwimR, delay);
				else
					dolfins[i].ChangeStateDelayed(DolfinControl.State.IdleWater, delay);
			}
			else {
				if(Mathf.Abs(speed) < 0.5f) {
					dolfins[i].ChangeStateDelayed(DolfinControl.State.Swim, delay);
				}
				else {
					dolfins[i].ChangeStateDelayed(DolfinControl.State.SwimFast, delay);
				}
			}

			// Delays add up, so the first DolfinControl changes at once and the next one after
			// 0.08–0.13 s.
			delay += Random.Range(0.08f, 0.13f);
		}
	}
}
