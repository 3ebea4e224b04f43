/*
 * Age-check panel. Activate slides the panel in over a darkened background; CheckAge reads a birth
 * year, raises AcceptedCallbackEvent or DeclinedCallbackEvent and slides the panel out. When the
 * slide-out tween finishes, Reset clears the text and hides the canvas, so the gate can be shown
 * again. Close declines without checking.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ParentalGate : MonoBehaviour
{
    public delegate void AcceptedCallback();
    public event AcceptedCallback AcceptedCallbackEvent;

    public delegate void DeclinedCallback();
    public event DeclinedCallback DeclinedCallbackEvent;

    [Header("Components")]
    public Image _darkenedBackground;
    public RectTransform _panel;

    public InputField _inputField;
    private Canvas _mainCanvas;

    private Vector2 _panelPosition;
    /// <summary>
    /// Off-screen start for the panel. Start saves the panel's designed anchoredPosition as the
    /// on-screen target before moving it here.
    /// </summary>
    private Vector2 _panelStartPos = new Vector2(0, -270);

    

    void Start()
    {
        _mainCanvas = gameObject.GetComponent<Canvas>();
        _mainCanvas.enabled = false;
        _darkenedBackground.enabled = false;
        _panelPosition = _panel.anchoredPosition;
        _panel.anchoredPosition = _panelStartPos;

        // Sets up the input field
        _inputField.characterValidation = InputField.CharacterValidation.Integer;
        _inputField.keyboardType = TouchScreenKeyboardType.NumbersAndPunctuation;
    }

    public void Activate()
    {       
        TransMenuIn();
    }
    public void Deactivate()
    {
        TransMenuOut();       
    }

    public void Close()
    {
        TransMenuOut();
        Decline();
    }

    void TransMenuIn()
    {
        _mainCanvas.enabled = true;
        _darkenedBackground.enabled = true;
        _panel.DOAnchorPos(_panelPosition, 0.3f).SetEase(Ease.OutBack);
    }

    void TransMenuOut()
    {
        _panel.DOAnchorPos(_panelStartPos, 0.3f).SetEase(Ease.InBack).OnComplete(Reset);
    }

    public void CheckAge()
    {
        // char.IsDigit rejects a minus sign, so a negative year goes straight to the decline
        // branch.
        if (IsAllDigits(_inputField.text))
        {
            var currentYear = DateTime.Now.Year;
            var userInputYear = 0;
            // Digits that do not parse, such as a number too large for int, leave userInputYear at
            // 0. The difference is then the current year, which fails the upper bound.
            int.TryParse(_inputField.text, out userInputYear);

            // Both bounds are strict: a year 19 before the current one passes, 18 before fails,
            // and 125 or more before fails.
            if (currentYear - userInputYear > 18 && currentYear - userInputYear < 125)
            {
                Debug.Log("WIN, you are all grown up.... Bless!");
                Accept();
                Deactivate();
            }
            else
            {
                Debug.Log("Oh No you are less than 18");
                Decline();
                Deactivate();
            }
        }
        else
        {
            Decline();
            Deactivate();
        }
    }

    void Accept()
    {
        // With no subscribers nothing is raised, and the log runs only when there are subscribers.
        if (AcceptedCallbackEvent != null)
        {
            AcceptedCallbackEvent();
            Debug.Log("Accepted");
        }
            
    }
    void Decline()
    {
        if (DeclinedCallbackEvent != null)
        {
            DeclinedCallbackEvent();
            Debug.Log("Declined");
        }

            
    }

    private bool IsAllDigits(string s)
    {
        foreach (char c in s)
        {
            if (!char.IsDigit(c))
                return false;
        }

        return true;
    }

    private void Reset()
    {
        _inputField.text = string.Empty;
        _mainCanvas.enabled = false;
        _darkenedBackground.enabled = false;
        _panel.anchoredPosition = _panelStartPos;
    }
}
