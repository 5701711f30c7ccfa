/*
 * Builds a one-by-one mesh at the chosen anchor in Awake. In Start it puts the texture on the
 * renderer's material and, if pixel-perfect is set, scales the object to the texture's pixel size.
 */
using UnityEngine;

namespace Alvanix.rLib {
	/// <summary>
	/// テクスチャを貼った板 (1x1 の rMesh をアンカー位置で作る)。
	/// _pixelPerfect ならテクスチャのピクセルの大きさに拡大する。
	/// </summary>
	[RequireComponent( typeof( MeshFilter ), typeof( MeshRenderer ) )]
	public class rBillboard : MonoBehaviour {

		public Texture2D	_texture;						//! テクスチャ
		public rAnchor.At	_anchor = rAnchor.At.MiddleCenter;	//! アンカー
		public bool			_pixelPerfect = true;			//! ピクセルの大きさで描画するか

		void Awake() {
			GetComponent<MeshFilter>().mesh = rMesh.CreateMesh( 1.0f, 1.0f, 1, 1, _anchor );
		}

		void Start() {
			if ( _texture != null ) {
				renderer.material.mainTexture = _texture;
				if ( _pixelPerfect ) {
					// Because the mesh is 1x1, a 128x64 texture gives a 128x64 quad in local
					// units.
					transform.localScale = new Vector3( _texture.width, _texture.height, 1.0f );
				}
			}
		}
	}
}
