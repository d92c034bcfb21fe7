/*
 * Draws the game's pop-up windows with Unity's immediate-mode GUI: a share panel, a settings
 * modal, a sliding toast and a dialog with one or two buttons. Each method must be called on every
 * OnGUI pass for as long as its window should show. The actions passed in run when a button is
 * tapped, right after the tap sound plays. Each window has its own fixed id, so several can be
 * drawn in the same frame. Styles, font, sounds and mute flags all come from the shared
 * GameManager.
 */
using BestHTTP;
using System;
using UnityEngine;

public class Modal {
    private readonly GameManager _gameManager;
    /// <summary>
    /// Starts at y -300, so only the bottom 100 of its 400 units are on screen. ShowToast slides it
    /// down to -200, showing 200.
    /// </summary>
    private LTRect _toastPos = new LTRect(10, -300, Common.virtualWidth - 20, 400);
    public Modal(GameManager gameManager) {
        _gameManager = gameManager;
    }    

    private void ShowOverlay()
    {
        // The tint is restored after drawing so that GUI calls made afterwards are not dimmed.
        var current = GUI.color;
        // Half-transparent black over the whole virtual screen dims everything drawn before it.
        GUI.color = new Color(0f, 0f, 0f, 0.5f);        
        GUI.DrawTexture(new Rect(0, 0, Common.virtualWidth, Common.virtualHeight), _gameManager.ModalOverlay);                        
        GUI.color = current;
    }

    public void ShowShare(GUIStyle shareStyle, GUIStyle shareButtonStyle, Action fbShare, Action twitterShare, Action close) {        
         // Window id 4. It sits at the same x as the menu's share button, just above it.
         GUI.Window(4, new Rect(Common.virtualWidth / 2 + 190, Common.virtualHeight - 350, 100, 300), (int id) => {
            if (GUI.Button(new Rect(0, 10, 100, 80), string.Empty, _gameManager.FacebookShareButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                fbShare();
            }    
            if (GUI.Button(new Rect(0, 110, 100, 80), string.Empty, _gameManager.TwitterShareButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                twitterShare();
            } 
            // The third button reuses the share button style and closes the panel.
            if (GUI.Button(new Rect(0, 200, 100, 100), string.Empty, shareButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                close();
            }                                    
        }, string.Empty, shareStyle);   
    }

    public void ShowSettings(string label, int height, Action fbButton, Action closeModal) {                     
        ShowOverlay();                       
        // The window is centered vertically: for height 650 its top sits 325 units above the
        // middle of the screen.
        GUI.Window(2, new Rect(10, Common.virtualHeight / 2 - height / 2, Common.virtualWidth - 20, height), (int id) => {                              
            var width = Common.virtualWidth - 40;                                    
            Common.DropShadowText(_gameManager.GameFont, new Rect(10, 90, width, 10),
                                          label,                                          
                                          60, "ffffff", "8e591f", true);
            if (GUI.Button(new Rect(width - 50, 10, 70, 70), string.Empty, _gameManager.ExitButtonStyle))
            {                    
                _gameManager.audioManager.ButtonTapped();
                closeModal();
            }
            
            // Style and label follow the current mute state, so when music is muted the button
            // reads "unmute music".
            var muteMusicButtonStyle = _gameManager.audioManager.MusicMuted ? _gameManager.UnMuteMusicButtonStyle : _gameManager.MuteMusicButtonStyle;
            if (GUI.Button(new Rect(100, 140, 500, 100), 
                               string.Format("{0}mute music", _gameManager.audioManager.MusicMuted ? "un" : string.Empty), 
                               muteMusicButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                _gameManager.audioManager.MusicMuted = !_gameManager.audioManager.MusicMuted;
            }

            var sfxButtonStyle = _gameManager.audioManager.SfxMuted ? _gameManager.UnMuteSfxButtonStyle : _gameManager.MuteSfxButtonStyle;
            if (GUI.Button(new Rect(100, 260, 500, 100), 
                               string.Format("{0}mute sound fx", _gameManager.audioManager.SfxMuted ? "un" : string.Empty), 
                               sfxButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                _gameManager.audioManager.SfxMuted = !_gameManager.audioManager.SfxMuted;
            }

            // The label reads "sign out of Facebook" when a token is present and the user is
            // logged in, and "sign into Facebook" otherwise.
            var inOut = !string.IsNullOrEmpty(FB.AccessToken) && FB.IsLoggedIn ? "out of" : "into";
                        
            if (GUI.Button(new Rect(100, 380, 500, 100), string.Format("sign {0} Facebook", inOut), _gameManager.FacebookButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();                
                fbButton();                
            }            

        }, string.Empty, _gameManager.ModalStyle);                        
    }    

    public void ShowToast() {         
         // Window id 3 uses the tweened rect, so its position follows the LeanTween move.
         GUI.Window(3, _toastPos.rect, (int win) => {
            if (GUI.Button(new Rect(100, 220, 500, 90), "See how you compare to your friends", _gameManager.FacebookInGameButtonStyle))
            {                    
                _gameManager.audioManager.ButtonTapped();
                _gameManager.LeaderboardFromToast = true;
                Analytics.gua.sendAppScreenHit("Toast Clicked");
                Application.LoadLevel("LeaderBoard");
            }                                  
        }, string.Empty, _gameManager.ModalStyle);

        // A move starts only when no tween is running on the rect, so calling this every frame
        // does not restart it. Once the toast rests at -200, a later call starts another 0.25
        // second tween to the same spot.
        if(!LeanTween.isTweening(_toastPos)) {
			LeanTween.move(_toastPos, new Vector2(_toastPos.x, -200), 0.25f);
        }
    }

    /// <summary>
    /// The second button is optional: with null, only the first button is drawn. Both buttons sit
    /// 120 units above the window's bottom edge.
    /// </summary>
    public void ShowDialog(string message, int height, Action firstButton, Action secondButton = null)
    {        
        ShowOverlay();               
        GUI.Window(1, new Rect(10, Common.virtualHeight / 2 - height / 2, Common.virtualWidth - 20, height), (int id) => {                              
            var width = Common.virtualWidth - 40;                        
			Common.DropShadowText(_gameManager.GameFont, new Rect(10, 90, width, 100),
                                          message,                                          
                                          60, "ffffff", "8e591f", true);            
            if (GUI.Button(new Rect(Common.virtualWidth / 2 - 150, height - 120, 100, 100), string.Empty, _gameManager.MenuButtonStyle))
            {                    
                _gameManager.audioManager.ButtonTapped();
                firstButton();
            }                

            // Because of the short-circuit, GUI.Button is not called at all when secondButton is
            // null, so no button is drawn.
            if (secondButton != null && GUI.Button(new Rect(Common.virtualWidth / 2 + 50, height - 120, 100, 100), string.Empty, _gameManager.OkButtonStyle))
            {
                _gameManager.audioManager.ButtonTapped();
                secondButton();
            }

        }, string.Empty, _gameManager.ModalStyle);
    }        
}
