/*
 * Keeps a table of named menus and shows one at a time, switching either at once or behind a
 * half-second fade-out and fade-in. Menus registered before Start are hidden there. Start then
 * picks the first menu from the temporary home-jump state and waits for the scene fade to settle.
 * A faded switch disables the button handler and runs a coroutine that waits for the fade-out,
 * saves, swaps visibility, fades in and re-enables the buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Alvanix.rLib;

public class HomeMenuManager : MonoBehaviour {
    /// <summary>
    /// The visible menu; it is null until the first switch, which is why the private ChangeMenu
    /// checks it before hiding.
    /// </summary>
    iSwfMenu                _current = null;
    public ButtonEventHandler   ButtonEventHandler { get; protected set; }

    /// <summary>
    /// Filled by Regist; Dictionary.Add throws if a name is registered twice.
    /// </summary>
    Dictionary<string, iSwfMenu>    _menuDic = new Dictionary<string, iSwfMenu>();


    public void Regist(string name,iSwfMenu menu){
        _menuDic.Add(name, menu);
    }


    /// <summary>
    /// Returns false for an unknown name and changes nothing. A fade runs only when the target
    /// differs from the current menu, so re-selecting the current menu or passing fade false
    /// switches at once.
    /// </summary>
    public bool ChangeMenu(string name,bool fade = true){
        if( !_menuDic.ContainsKey(name)){ return false; }

        var  menu = _menuDic[name];
        if( _current != menu && fade ){
            // Buttons stay disabled until FadeAndChangeMenu re-enables them, so presses are
            // ignored during the fade.
            ButtonEventHandler.Enable = false;
            rUnityUtility.StartCoroutine<iSwfMenu>(FadeAndChangeMenu, menu);
        }else{
            ChangeMenu(menu);
        }

        return true;
	}

    /// <summary>
    /// With no jump target set, a new car sets the target to ILLUMI_DIALOG and Home is shown;
    /// without one, Garage is shown and its result returned. With a target already set, Home is
    /// shown.
    /// </summary>
    public bool GoHomeMenu(bool fade = true) {
        // まだ行き先が設定されていない場合
        if( GameManager.I.GameData.Temporary.HomeJumpSeq == HomeSeq.NONE ){
            // 新規機体が生まれていたら
            var newCar = GameManager.I.GameData.User.ExistNewCar();
            if( newCar ){
                // 先ずはイルミから報告を受ける
                GameManager.I.GameData.Temporary.HomeJumpSeq = HomeSeq.ILLUMI_DIALOG;
            }else{
                // ガレージへ
                return ChangeMenu("Garage",fade);
            }
        }
        ChangeMenu("Home",fade);

        return true;
    }
    



    #region MonoBehaviour member

    /// <summary>
    /// Scales the overlay stage by the fit rate and offsets it by the fit rate times the target
    /// screen size.
    /// </summary>
    void Awake(){
        ButtonEventHandler = GetComponent<ButtonEventHandler>();

		var s = MovieClipOverlayCameraBehaviour.instance.stage;
		s.scaleX = rGraphics.I.GetScreenFitRate().width; 	// Adj.
		s.scaleY = rGraphics.I.GetScreenFitRate().height; 	// Adj.
		s.x = rGraphics.I.GetScreenFitRate().x * rGraphics.I.TargetScreenSize.x;
		s.y = rGraphics.I.GetScreenFitRate().y * rGraphics.I.TargetScreenSize.y;
    }

    IEnumerator Start(){
        
        foreach(var menu in _menuDic){
            menu.Value.Visible = false;
        }
            
        GoHomeMenu(false);

		// シーンロードの開始でフェードインしてくる
        
        while (GameManager.I.Fade.IsFadeOut || GameManager.I.Fade.IsBusy) {
            yield return 0;
        }
        // Cleared only once the fade is neither faded out nor busy.
        GameManager.I.Fade.IsGUIFade = false;
    }
    
    void OnDestroy(){
      
    }
    
    void Update(){}

    void OnGUI(){ }

    void OnApplicationQuit(){
        
    }

    void OnApplicationPause(bool pause){
    }

    void OnApplicationFocus(bool pause){
    }


    #endregion


    #region member function

    /// <summary>
    /// Hides the old menu before showing the new one; passing the current menu leaves it visible.
    /// </summary>
    void ChangeMenu(iSwfMenu menu){
        if( _current != null ){ _current.Visible = false; }

        _current = menu;
        _current.Visible = true;
    }


    IEnumerator FadeAndChangeMenu(iSwfMenu menu){
        GameManager.I.Fade.FadeOut(0.5f);

        // The save and the swap wait until the fade-out has finished.
        while( GameManager.I.Fade.IsBusy ){ yield return 0; }

        // ここでセーブしてあげる事でトップに帰った時に
        // セーブ情報が表示したことを覚えていてくれる
        GameManager.I.SaveGameSaveData(0);

        ChangeMenu(menu);
		GameManager.I.Fade.FadeIn(0.5f);

        ButtonEventHandler.Enable = true;
    }


    #endregion
}
