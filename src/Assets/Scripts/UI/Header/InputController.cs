/*
 * Turns on-screen buttons into game input and lays them out from saved preferences. Start reads
 * the size and spacing settings from PlayerPrefs and shifts or scales the left, right, attack and
 * jump buttons. Left and right presses only set flags. A coroutine started by
 * SetInputHorizontalDelegate turns the flags into a HorizontalState every frame. Attack and jump
 * presses go straight to their BoolDelegate callbacks.
 */
using System.Collections;
using UnityEngine;
using Utilities.Nintsuku;

public class InputController : MonoBehaviour {

    /// <summary>
    /// Set by the press and release handlers and read each frame by HorizontalButtonPressing.
    /// </summary>
    public bool isPressLeft;
    public bool isPressRight;
    public bool isPressJump;
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject attackButton;
    public GameObject jumpButton;

    /// <summary>
    /// Called with true on press and false on release.
    /// </summary>
    public BoolDelegate inputAttackButton;
    public BoolDelegate inputJumpButton;
    public HorizontalInputDelegate inputHorizontalButton;
    /// <summary>
    /// Receives one HorizontalState per frame while the polling coroutine runs.
    /// </summary>
    public delegate void HorizontalInputDelegate(HorizontalState state);
    /// <summary>
    /// The anchor offsets are added to the values already on the sprites, so this layout must be
    /// applied only once per instance.
    /// </summary>
    void Start() {
        // KeyControllerRange 1 selects the wider spacing. The defaults are range 0 and size 1.
        int keyControllerRange = PlayerPrefs.GetInt( "KeyControllerRange", 0 );
        int keyControllerSize = PlayerPrefs.GetInt( "KeyControllerSize", 1 );
        int diffrence = 0;
        // A size value outside 0 to 2 changes nothing, and the prefab layout stays.
        switch ( keyControllerSize ) { // small, medium, big

            // small
            case 0:
                // Small only moves the right and attack buttons apart, by 20 with range 1 and by 0
                // otherwise, with no scaling.
                diffrence += keyControllerRange == 1 ? 20 : 0;
                rightButton.GetComponent<UISprite>().leftAnchor.absolute += diffrence;
                rightButton.GetComponent<UISprite>().rightAnchor.absolute += diffrence;
                attackButton.GetComponent<UISprite>().leftAnchor.absolute -= diffrence;
                attackButton.GetComponent<UISprite>().rightAnchor.absolute -= diffrence;
                break;
            // medium
            case 1: // default
                // Medium spacing is 60 with range 1 and 40 otherwise, on top of a fixed shift of
                // 10.
                diffrence += keyControllerRange == 1 ? 60 : 40;
                // Scaled by 1.2 and shifted 10 units on every anchor.
                leftButton.transform.localScale = Vector3.one * 1.2f;
                leftButton.GetComponent<UISprite>().topAnchor.absolute += 10;
                leftButton.GetComponent<UISprite>().bottomAnchor.absolute += 10;
                leftButton.GetComponent<UISprite>().leftAnchor.absolute += 10;
                leftButton.GetComponent<UISprite>().rightAnchor.absolute += 10;
                rightButton.transform.localScale = Vector3.one * 1.2f;
                rightButton.GetComponent<UISprite>().topAnchor.absolute += 10;
                rightButton.GetComponent<UISprite>().bottomAnchor.absolute += 10;
                // The right button moves right by 10 plus the spacing. With range 1 that is 10 +
                // 60 = 70.
                rightButton.GetComponent<UISprite>().leftAnchor.absolute += 10 + diffrence;
                rightButton.GetComponent<UISprite>().rightAnchor.absolute += 10 + diffrence;
                attackButton.transform.localScale = Vector3.one * 1.2f;
                attackButton.GetComponent<UISprite>().topAnchor.absolute += 10;
                attackButton.GetComponent<UISprite>().bottomAnchor.absolute += 10;
                // The attack button moves left by the spacing only.
                attackButton.GetComponent<UISprite>().leftAnchor.absolute -= diffrence;
                attackButton.GetComponent<UISprite>().rightAnchor.absolute -= diffrence;
                jumpButton.transform.localScale = Vector3.one * 1.2f;
                jumpButton.GetComponent<UISprite>().topAnchor.absolute += 10;
                jumpButton.GetComponent<UISprite>().bottomAnchor.absolute += 10;
                // The jump button moves left by the fixed 10, mirroring the left button on the
                // other side.
                jumpButton.GetComponent<UISprite>().leftAnchor.absolute -= 10;
                jumpButton.GetComponent<UISprite>().rightAnchor.absolute -= 10;
                break;
            // big
            case 2:
                // Big uses spacing 80 or 60, a fixed shift of 20 and a scale of 1.4. With range 1
                // the right button moves 20 + 80 = 100 and the attack button moves 80.
                diffrence += keyControllerRange == 1 ? 80 : 60;
                leftButton.transform.localScale = Vector3.one * 1.4f;
                leftButton.GetComponent<UISprite>().topAnchor.absolute += 20;
                leftButton.GetComponent<UISprite>().bottomAnchor.absolute += 20;
                leftButton.GetComponent<UISprite>().leftAnchor.absolute += 20;
                leftButton.GetComponent<UISprite>().rightAnchor.absolute += 20;
                rightButton.transform.localScale = Vector3.one * 1.4f;
                rightButton.GetComponent<UISprite>().topAnchor.absolute += 20;
                rightButton.GetComponent<UISprite>().bottomAnchor.absolute += 20;
                rightButton.GetComponent<UISprite>().leftAnchor.absolute += 20 + diffrence;
                rightButton.GetComponent<UISprite>().rightAnchor.absolute += 20 + diffrence;
                attackButton.transform.localScale = Vector3.one * 1.4f;
                attackButton.GetComponent<UISprite>().topAnchor.absolute += 20;
                attackButton.GetComponent<UISprite>().bottomAnchor.absolute += 20;
                attackButton.GetComponent<UISprite>().leftAnchor.absolute -= diffrence;
                attackButton.GetComponent<UISprite>().rightAnchor.absolute -= diffrence;
                jumpButton.transform.localScale = Vector3.one * 1.4f;
                jumpButton.GetComponent<UISprite>().topAnchor.absolute += 20;
                jumpButton.GetComponent<UISprite>().bottomAnchor.absolute += 20;
                jumpButton.GetComponent<UISprite>().leftAnchor.absolute -= 20;
                jumpButton.GetComponent<UISprite>().rightAnchor.absolute -= 20;
                break;
        }
    }

    /// <summary>
    /// The delegate is stored before the coroutine starts, because the coroutine checks it on
    /// entry.
    /// </summary>
    public void SetInputHorizontalDelegate(HorizontalInputDelegate d) {
        this.inputHorizontalButton = d;
        // A non-null delegate starts polling. The loop checks the delegate again each frame, so a
        // null delegate gets no calls.
        if (d != null) {
            StartCoroutine( HorizontalButtonPressing() );
        }
        else {
            StopCoroutine( HorizontalButtonPressing() );
        }
    }


    public void OnLeftButtonPressed() {
        this.isPressLeft = true;
    }


    public void OnLeftButtonReleased() {
        this.isPressLeft = false;
    }


    public void OnRightButtonPressed() {
        this.isPressRight = true;
    }


    public void OnRightButtonReleased() {
        this.isPressRight = false;
    }


    /// <summary>
    /// This loop runs until the coroutine is stopped or the object is disabled. It reports the
    /// state every frame, including Neutral when nothing is pressed.
    /// </summary>
    IEnumerator HorizontalButtonPressing() {
        if ( inputHorizontalButton != null ) {
            while (true) {
                HorizontalState state = HorizontalState.Neutral;
                // Left is checked first, so holding both buttons reports Left.
                if ( isPressLeft ) {
                    state = HorizontalState.Left;
                }
                else if ( isPressRight ) {
                    state = HorizontalState.Right;
                }

                // Checked again each frame because the delegate can be cleared while the loop is
                // running.
                if ( inputHorizontalButton != null ) {
                    inputHorizontalButton( state );
                }
                yield return null;
            }
        }
    }


    public void OnAttackButtonPressed() {
        if ( inputAttackButton != null ) {
            inputAttackButton( true );
        }
    }


    public void OnAttackButtonReleased() {
        if ( inputAttackButton != null ) {
            inputAttackButton( false );
        }
    }


    public void OnJumpButtonPressed() {
        if ( inputJumpButton != null ) {
            inputJumpButton( true );
            // isPressJump is only updated while a jump callback is assigned.
            isPressJump = true;
        }
    }


    public void OnJumpButtonReleased() {
        if ( inputJumpButton != null ) {
            inputJumpButton( false );
            isPressJump = false;
        }
    }

    /// <summary>
    /// Shows or hides the whole attack button object.
    /// </summary>
    public bool attackButtonEnable {
        set {
            attackButton.SetActive( value );
        }
    }
}
