/*
 * Draws a subtitle area: an optional box across the bottom 110 pixels, plus a heading and a
 * smaller caption line, both centered near the bottom edge. Each Text_ method swaps in one fixed
 * caption, Text_Clean blanks both lines, and jimaku_off removes the box, which nothing here turns
 * back on.
 */
using UnityEngine;

public class Text1 : MonoBehaviour {
	public string TextS;
	public string TextL;
	public GUIStyle customGuiStyle1 = null;
	public bool jimaku = true;
	public GUIStyle customGuiStyle2 = null;
	void OnGUI(){
		if(jimaku){
			GUI.Box (new Rect (0, Screen.height - 110 , Screen.width, 110), "");
			
		}
		GUI.Label(new Rect(Screen.width/2, Screen.height - 50, 0, 0), TextL, customGuiStyle1);
		GUI.Label(new Rect(Screen.width/2, Screen.height - 45, 0, 0), TextS, customGuiStyle2);
	}
	void Text_0(){
		TextL = "!!! COUTION !!!";
	}
	void Text_1(){
		TextS = "オートセキュリティシステムにより、\nマザーコンピューターへの経路が遮断されています。";
	}
	void Text_2(){
		TextS = "マザーコンピューターを停止するためには、\nジャンプして侵入するほかに、方法はありません。";
	}
	void Text_3(){
		TextS = "入り口は３カ所";
	}
	void Text_4(){
		TextS = "より高い入口から侵入すれば、\nマザーコンピューターに早くたどり着くことができます。";
	}
	void Text_5(){
		TextS = "しかし、ここに一番速くたどりついた\nFV2のエネルギーが不足しているため、";
	}
	void Text_6(){
		TextS = "非接触通信で、皆さんの\nエネルギーを送信して欲しいのです。";
	}
	void Text_7(){
		TextS = "皆さんのスマートフォンをシェイクすることで、\nエネルギーを送信することができます。";
	}
	void Text_8(){
		TextS = "さあ皆さん、エネルギーを送信してください！";
	}
	void Text_Clean(){
		// With both strings empty the labels draw nothing, while the box stays as long as jimaku
		// is still true.
		TextL = "";
		TextS = "";
	}
	void jimaku_off (){
		jimaku = false;
	}
}
