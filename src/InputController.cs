/*
 * Turns screen touches into game actions each frame. Update skips input while the pointer is over
 * UI (unless the GUI controller reports mouseMove), while time is stopped, or once the stage has
 * ended. Otherwise every touch from guiController.touches goes to CaptureTouchEvents, which
 * raycasts from the main camera and stores all hits in touchHits. For finger 0, a press runs
 * PrimaryActions, a release runs StrategicActions and every frame runs TimedEvents; other fingers
 * act only when they begin. The detectTapTime and detectUp flags carry a press across frames, so
 * that it ends either as a tap on an object or as inputDown/inputPress/inputUp to the character.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour
{
	/// <summary>
	/// Seconds a timed press must last before it becomes a character input down. The comparison is
	/// strict: with 0.05 s frames, four frames reach only 0.2 and the fifth passes it.
	/// </summary>
	public float tapTime = 0.2f;
	
	/// <summary>
	/// Written as a side effect by touchObjectWithTag and touchObjectWithLayer, then read by the
	/// click methods, so a successful match must come right before each click.
	/// </summary>
	private	GameObject touchedObject;
	private GameObject character;
	private CharacterIAController characterIA;
	private StageInfo stageInfo;
	private SGController guiController;
	private GameGUI gameGUIController;
	
	private float currentTapTime;
	/// <summary>
	/// True while a press is being timed as a possible tap; cleared on release or when the hold
	/// turns into inputDown.
	/// </summary>
	private bool detectTapTime = false;
	/// <summary>
	/// False means the next release is swallowed instead of sending inputUp; that swallowing
	/// release sets it back to true.
	/// </summary>
	private bool detectUp = true;
	
	private Ray touchRay;
	private RaycastHit[] touchHits;
	
	private void Awake () 
	{
		useGUILayout = false;
	}
	
	// Use this for initialization
	private void Start () 
	{
		stageInfo = GameObject.Find ("StageInfo").GetComponent<StageInfo>();
		character = GameObject.Find("Character");
		characterIA = character.GetComponent<CharacterIAController>();
		guiController = (SGController)FindObjectOfType(typeof(SGController));
		gameGUIController = guiController.gameObject.GetComponent<GameGUI>();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// A pointer over a UI element blocks scene input, except while the GUI controller reports
		// mouseMove.
		if (EventSystem.current != null && Utils.IsPointerOverUIObject() && !guiController.mouseMove)
		{
			return;
		}
		
		if(Utils.TimeScale > 0 && !stageInfo.IsEndGame())
			detectUserInput();
	}
	
	private void detectUserInput()
	{
		if(guiController.usingGUI ) return;
		
		// Every touch reuses touchRay and touchHits, so each touch's raycast overwrites the
		// previous touch's hits.
		foreach(var touch in guiController.touches){
			CaptureTouchEvents(touch);
		}
	}
	
	private void CaptureMouseEvents()
	{
		var mousePos = guiController.mousePosition;
		touchRay = Camera.main.ScreenPointToRay(mousePos);
		touchHits = Physics.RaycastAll(touchRay);
		
		if(guiController.mouseDown){
			gameGUIController.NotifyBaseMenuClosed();
			PrimaryActions(mousePos);
		}else if(guiController.mouseUp){
			guiController.NoUsePointerOne();
			StrategicActions ( );
		}
		
		TimedEvents(mousePos, guiController.mouseMove);
	}
	
	private void CaptureTouchEvents(Touch touch)
	{
		Vector3 touchPos = touch.position;
		touchRay = Camera.main.ScreenPointToRay(touchPos);
		touchHits = Physics.RaycastAll(touchRay);
		// Only finger 0 runs the full press, hold and release cycle; other fingers only trigger
		// SecondaryActions when they begin.
		if(touch.fingerId == 0){
			if(touch.phase == TouchPhase.Began){
				gameGUIController.NotifyBaseMenuClosed();
				PrimaryActions(touchPos);
			}else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				guiController.NoUsePointerOne();
				StrategicActions ( );
			}
			
			TimedEvents(touchPos, touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary);
		}else if(touch.phase == TouchPhase.Began){
			SecondaryActions ();
		}
	}
	
	/// <summary>
	/// Raycasts at the given screen point and reacts only to hits tagged "drop".
	/// </summary>
	public void BlockGUIActions(Vector3 touchPos){//Evita los disparos desde el GUI
		touchRay = Camera.main.ScreenPointToRay(touchPos);
		touchHits = Physics.RaycastAll(touchRay);
		if( touchObjectWithTag(touchHits,"drop")){
			clickInDrop();
		}
	}
	
	/// <summary>
	/// Checks in priority order: a throwable is clicked at once and its release swallowed. In
	/// potion mode, PotionTerrain sends inputDown at once, a drop is clicked, and base or Strategic
	/// hits start the tap timer. Outside potion mode any press starts the timer; in potion mode,
	/// other hits do nothing.
	/// </summary>
	private void PrimaryActions(Vector3 touchPos)
	{
		if(touchObjectWithTag(touchHits, "throwableObject")){
			clickInThrowable();
			detectUp = false;
		}else if(characterIA.InPotionMode && touchObjectWithLayer(touchHits,"PotionTerrain")){
			inputDown(touchPos);
		}else if(characterIA.InPotionMode && touchObjectWithTag(touchHits, "drop")){
			clickInDrop();
		}else if (characterIA.InPotionMode && (touchObjectWithTag(touchHits, "baseElement") || touchObjectWithLayer(touchHits,"Strategic"))){
			detectTapTime = true;
		}else if(!characterIA.InPotionMode){
			detectTapTime = true;
		}
	}
	
	private void SecondaryActions()
	{
		if(touchObjectWithTag(touchHits, "throwableObject")){
			clickInThrowable();
		}else if(touchObjectWithTag(touchHits, "drop")){
			clickInDrop();
		}else if(touchObjectWithTag(touchHits, "baseElement")){
			clickInBase ();
		}else if(touchObjectWithLayer(touchHits,"Strategic")){
			clickInStrategic();
		}
	}
	
	/// <summary>
	/// A release while still timing is a tap: clicks the first matching drop, base, Strategic or
	/// enemy hit, else sends inputUp. Otherwise it ends a hold with inputUp, unless detectUp
	/// swallows it.
	/// </summary>
	private void StrategicActions()
	{
		if(this.detectTapTime){
			currentTapTime = 0;
			detectTapTime = false;
			detectUp = true;
			
			if(touchObjectWithTag(touchHits, "drop")){
				clickInDrop();
			}else if(touchObjectWithTag(touchHits, "baseElement")){
				clickInBase ();
				detectUp = false;
			}else if(touchObjectWithLayer(touchHits,"Strategic")){
				clickInStrategic ();
				detectUp = false;
			}else if(touchObjectWithLayer(touchHits,"CollisionDetector")){
				ClickInEnemy();
				detectUp = false;
			}else{
				inputUp();
			}
		}else{
			if(detectUp)
				inputUp();
			else
				detectUp = true;
		}
	}
	
	/// <summary>
	/// With tapTime 0.2, a press held past 0.2 s becomes inputDown at the current position. Later
	/// held frames send inputPress while detectUp is true.
	/// </summary>
	private void TimedEvents(Vector3 touchPos, bool holdingArrow)
	{
		if(this.detectTapTime){
			currentTapTime += Time.deltaTime;
			if(tapTime < currentTapTime){
				currentTapTime = 0;
				detectTapTime = false;
				detectUp = true;
				inputDown(touchPos);
			}
		}else if ( holdingArrow && detectUp){
			this.inputPress(touchPos);
		}
	}
	
	private void ClickInEnemy(){
		touchedObject.GetComponentInParent<EnemyIAController>().touched();
	}
	
	private void clickInThrowable(){
		touchedObject.GetComponent<ThrowableObject>().touched();
	}
	
	private void clickInBase(){
		touchedObject.GetComponent<BaseElement>().touched(false);
	}
	
	private void clickInStrategic(){
		touchedObject.GetComponent<StrategicObject>().touched();
	}
	
	private void clickInDrop(){
	}
	
	private void inputUp(){
		characterIA.mouseUp();
	}
	
	private void inputDown(Vector3 v){
		characterIA.mouseDown(v);
	}
	
	private void inputPress(Vector3 v){
		characterIA.mousePos(v);
	}
	
	/// <summary>
	/// Stops at the first hit whose layer matches. NameToLayer returns -1 for an unknown name,
	/// which matches no object.
	/// </summary>
	private bool touchObjectWithLayer(RaycastHit[] hits, string layer){
		var touchedObj = false;
		for(var i =0; i < hits.Length && !touchedObj; i ++){
			if(hits[i].collider.gameObject.layer == LayerMask.NameToLayer(layer)){
				touchedObj = true;
				touchedObject = hits[i].collider.gameObject;
			}
		}
		return touchedObj;
	}
	
	private bool touchObjectWithTag(RaycastHit[] hits, string tag){
		bool touchedObj = false;
		for(var i=0; i < hits.Length && !touchedObj; i++){
			if(hits[i].collider.tag == tag){
				touchedObj = true;
				touchedObject = hits[i].collider.gameObject;
			}
		}
		return touchedObj;
	}
	
	/// <summary>
	/// Clears only the tap timer; detectUp keeps its value.
	/// </summary>
	public void DoReset()
	{
		detectTapTime = false;
		currentTapTime = 0;
	}
}
