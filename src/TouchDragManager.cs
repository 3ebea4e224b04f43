/*
 * Turns touch or mouse input into power-up actions and keeps input switched off outside active
 * play. Update reads touches on iOS and Android, and the mouse in standalone players and the
 * editor. In drag mode, a press that lands on a "Touch_Area" collider asks _powerUpManager for a
 * power-up and sends it "Touching". The matching release sends "Released". In tap-to-place mode
 * (desktop only), a click on empty space places a power-up at that point. Game events set and
 * clear _disabled, and the tap lockout coroutine throttles placements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TouchDragManager : MonoBehaviour {


	public PowerUpManager _powerUpManager;
	public bool _tapToPlace;
	public Text _buttonText;


	/// <summary>
	/// True between a "Touching" message and its matching "Released", so a release only reaches an
	/// object that was picked up.
	/// </summary>
	private bool _active = false;
	private Transform _selectedObject;
    private bool _disableTap = false;
	/// <summary>
	/// Starts true, so no input is handled until the tutorial event plus the 0.8 second delay, or
	/// an unpause, clears it.
	/// </summary>
	private bool _disabled = true;

	// Use this for initialization
	void Start () {

		EventManager.instance._TutorialStartedEvent += OnGameStart;
		EventManager.instance._GameEndedEvent += OnGameEnd;
		EventManager.instance._GameQuitEvent += OnGameEnd;
		EventManager.instance._GamePausedEvent += OnPauseGame;
		EventManager.instance._GameUnPausedEvent += OnUnPauseGame;

	}


	void OnGameStart()
	{
		// Input stays off until the coroutine's delay has passed.
		StartCoroutine( StartDisabledTimer() );
	}

	void OnGameEnd()
	{
		_disabled = true;
	}

	void OnPauseGame()
	{
		_disabled = true;
	}

	void OnUnPauseGame()
	{
		_disabled = false;
	}



	IEnumerator StartDisabledTimer()
	{
		// Just so they don't start powering up recovery while applying sunscreen on start
		yield return new WaitForSeconds( 0.8f );
		_disabled = false;
		
	}



	void Update () {

		// Check for iOS and Android platform to catch touch
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) {

			if( _disabled == false) {
		

				if (Input.touchCount > 0) {

					if( Input.GetTouch(0).phase == TouchPhase.Began) {


						// The conversion drops z, which leaves a 2D world point for the raycast.
						Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);


						// A 0.001-unit cast acts as a point test: it only hits colliders that
						// already contain the touch point.
						RaycastHit2D hit = Physics2D.Raycast( touchPos, -Vector2.up, 0.001f);

						if( hit ) {
							if( hit.transform.tag == "Touch_Area" ) {
								

								GameObject _selectedObjectGO = _powerUpManager.SelectPowerUp();

								// SelectPowerUp can return null, in which case nothing is picked
								// up and _active stays false.
								if( _selectedObjectGO != null) {
									_selectedObject = _selectedObjectGO.transform;
									if( _selectedObject.gameObject.activeSelf == true) {
										_selectedObject.SendMessage("Touching");
										_active = true;
									}
								}
							}

						}

					} 



				}



				if (Input.touchCount > 0) {

					// If the selected object was deactivated while held, no "Released" is sent and
					// _active remains true.
					if( Input.GetTouch(0).phase == TouchPhase.Ended  && _active == true ) {
						if( _selectedObject.gameObject.activeSelf == true) {
							_selectedObject.SendMessage("Released");
							_active = false;
						}
					} 


				}




			}




		} 

		// Check for editor and standalone mouse clicks
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor) {



		 	if( _disabled == false) {

	
		
				// Tap-to-place is only read here, so touch devices always use the drag path.
				if (!_tapToPlace) {
					if (Input.GetMouseButtonDown (0)) {
		
		
						Vector2 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		
		
						RaycastHit2D hit = Physics2D.Raycast (touchPos, -Vector2.up, 0.001f);
		
						if (hit) {
							if (hit.transform.tag == "Touch_Area") {
								
								GameObject _selectedObjectGO = _powerUpManager.SelectPowerUp ();
		
								if( _selectedObjectGO !=null) {
									_selectedObject = _selectedObjectGO.transform;
									if (_selectedObject.gameObject.activeSelf == true) {
										_selectedObject.SendMessage ("Touching");
										_active = true;
									}
								}
							}
		
						}
		
					} 
		
		
				
					if (Input.GetMouseButtonUp (0) && _active == true) {
						if (_selectedObject.gameObject.activeSelf == true) {
							_selectedObject.SendMessage ("Released");
							_active = false;
						}
					} 
		
				} else if (_tapToPlace && Input.GetMouseButtonUp (0) && _disableTap == false) {

                    // Starts a 0.4 second lockout so one click cannot place more than one
                    // power-up.
                    StartCoroutine(DisableTap());

                    Vector2 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		
		
						RaycastHit2D hit = Physics2D.Raycast (touchPos, -Vector2.up, 0.001f);

						// Power-ups are only placed where the point test hits no collider.
						if (!hit) {


                            _powerUpManager.PlacePowerUp(touchPos);
		
						} 
				}


			}


		}





	}

	public void ChangeControlType()
	{

		// Flips the mode and relabels the button: true shows "Tap Control", false shows "Drag
		// Control".
		_tapToPlace = !_tapToPlace;

		if( _tapToPlace == true) {

			_buttonText.text = "Tap Control";

		} else if( _tapToPlace == false) {

			_buttonText.text = "Drag Control";

		}


	}

    IEnumerator DisableTap()
    {
        _disableTap = true;

        yield return new WaitForSeconds(0.4f);

        _disableTap = false;
    }



}
