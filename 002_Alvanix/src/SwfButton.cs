/*
 * Wraps a display object as a button whose frame 1 shows enabled and frame 2 disabled.
 * AddEventListener stores the MonoBehaviour and callback and hooks mouse-down; until it is called,
 * presses do nothing. An enabled press plays the click sound. For a movie clip, it also starts a
 * coroutine that plays the clip to its end, rewinds it, invokes the callback and then disposes the
 * sound once it stops.
 */
using UnityEngine;
using System.Collections;

using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;

using Alvanix.rLib;

public class SwfButton {
    MonoBehaviour           _mono;
    DisplayObject           _button;
    EventDispatcher.EventCallback    _callback;
    bool                    _enable;
    /// <summary>
    /// Sound handle from the latest press; it is disposed before the next press starts or after the
    /// push animation.
    /// </summary>
    rISound                 _snd = null;


    #region get / set
    public bool Enable{
        get{ return _enable; }
        set{
            // Only a MovieClip changes frame; any other object just records the flag.
            if( _button is MovieClip ){ ((MovieClip)_button).gotoAndStop(value ? 1 : 2); }
            _enable = value;
        }
    }
    
    public AudioClip ClickSE { get; set; }
    #endregion


    public SwfButton(DisplayObject btn ){
        _button = btn;
        _enable = true;
    }

    public SwfButton(DisplayObject parent, string name) {
        _button = parent.getChildByName(name);
        _enable = true;
    }
    ~SwfButton(){
    }


    public void AddEventListener(MonoBehaviour mono, EventDispatcher.EventCallback callback){
        _mono       = mono;
        _callback   = callback;

        _button.addEventListener(MouseEvent.MOUSE_DOWN, OnDown); 
        if( _button is MovieClip ){
            var mc      = (MovieClip)_button;
            mc.looping = false;
            if( Enable ){
                mc.gotoAndStop(1);
            }else{
                mc.gotoAndPlay(2);
            }
        }
    }


    void OnDown(CEvent ev){
        if( Enable ){
            // The callback runs only through PushAction, so it never fires when the target is not
            // a MovieClip.
            if( ev.currentTarget is MovieClip ){
                _mono.StartCoroutine( PushAction( ev.currentTarget as MovieClip, 
                                                new CEvent( ev ) ) );
            }
            if( _snd != null ){ _snd.Dispose(); }
            _snd = null;
            if( ClickSE ){
                _snd = GameManager.I.SoundManager.PlaySE(ClickSE,true);
            }else{
				GameManager.I.SoundManager.LoadAndPlaySE("Click",true);
            }
        }
    }


    IEnumerator PushAction(MovieClip mc, CEvent ev){

        mc.play();
        // Waits until the non-looping clip stops, then rewinds and fires the callback with the
        // copied event.
        while( mc.isPlaying ){ yield return null; }

        mc.gotoAndStop(0);

        if( _callback != null ){
            _callback.Invoke(ev);
        }
        
        if( _snd != null ){
            // _snd is rechecked each frame because another press can dispose and replace it
            // meanwhile.
            while( _snd != null && _snd.IsPlaying ){ yield return null; }
            if( _snd != null ){ _snd.Dispose(); }
            _snd = null;
        }

    }
}
