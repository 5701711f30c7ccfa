#region Summary
/*
 * The Drill Engine : rMesh
 */
#endregion

#region Namespases

using UnityEngine;
using Alvanix.rLib;
#endregion

namespace Alvanix.rLib {
    /// <summary>
    /// Rd_Mesh
    /// </summary>
    public class rMesh {

        #region Constructors
        /// <summary>
        /// The constructor is private, so the class is used only through its static members.
        /// </summary>
        private rMesh() {
        }
        #endregion

        #region Properties
        //! meshData
        public static Mesh Rectangle {
            // Rectangle stays null until Initialize assigns it.
            get;
            private set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the shared single-cell 1x1 quad, centred on the origin because this overload of
        /// CreateMesh offsets by half the size; Initialize must run before anything reads
        /// Rectangle.
        /// </summary>
        public static void Initialize() {
            Rectangle = CreateMesh(1.0f, 1.0f, 1, 1);
        }
        /// <summary>
        /// 指定されたサイズの矩形メッシュを生成する
        /// </summary>
        /// <param name="width">幅(0.0~1.0)</param>
        /// <param name="height">高さ(0.0~1.0)</param>
        /// <param name="row">四角形の横数</param>
        /// <param name="line">四角形の縦数</param>
        /// <returns></returns>
        public static Mesh CreateMesh(float width, float height, int row, int line) {
            Mesh mesh = new Mesh();

            int cellCount = row * line;

            //各四角形の幅と高さ
            float cell_height = height / line;
            // Each cell's size is an even share of the whole, e.g. width 1.0 with row 4 gives 0.25
            // per cell.
            float cell_width = width / row;


            //virtices-----------------------------------
            Vector3[] virtices = new Vector3[cellCount * 4];	//[頂点数][XYZ]

            // pos is always zero here, so it adds nothing to any vertex; all vertices lie on z =
            // 0.
            Vector3 pos;
            pos = new Vector3();

            // ptr steps by four per cell; cells are laid out row by row, starting from the bottom
            // row because y rises from -height/2.
            int ptr = 0;
            for (int y = 0; y < line; y++) {
                float t_y = (-height / 2.0f) + pos.y + (y * cell_height);
                for (int x = 0; x < row; x++) {
                    float t_x = (-width / 2.0f) + pos.x + (x * cell_width);

                    // Each cell's vertex order is 0 bottom-left, 1 top-left, 2 bottom-right, 3
                    // top-right; the triangle and UV loops below depend on this order.
                    virtices[ptr].x = t_x;
                    virtices[ptr].y = t_y;
                    virtices[ptr].z = pos.z;

                    virtices[ptr + 1].x = t_x;
                    virtices[ptr + 1].y = t_y + cell_height;
                    virtices[ptr + 1].z = pos.z;

                    virtices[ptr + 2].x = t_x + cell_width;
                    virtices[ptr + 2].y = t_y;
                    virtices[ptr + 2].z = pos.z;

                    virtices[ptr + 3].x = t_x + cell_width;
                    virtices[ptr + 3].y = t_y + cell_height;
                    virtices[ptr + 3].z = pos.z;

                    ptr += 4;
                }
            }

            // Vertices are assigned before triangles because Unity checks the indices against the
            // vertex array already on the mesh when triangles is set.
            mesh.vertices = virtices;


            //Triangles--------------------------------
            int[] triangles = new int[cellCount * 6];	//[レコード数][6レコード構成]

            int count = 0;
            ptr = 0;
            // Each cell emits triangles (0,1,2) and (2,1,3) offset by its base index count. With
            // the vertex order above, both triangles run clockwise when x points right and y
            // points up. Unity treats that winding as front-facing toward a camera looking along
            // +z.
            for (int i = 0; i < cellCount; i++) {
                int j = i * 6;

                triangles[j++] = count;
                triangles[j++] = count + 1;
                triangles[j++] = count + 2;
                triangles[j++] = count + 2;
                triangles[j++] = count + 1;
                triangles[j++] = count + 3;

                count += 4;
            }

            mesh.triangles = triangles;


            //UV-------------------------------------------------
            Vector2[] uv = new Vector2[cellCount * 4];	//[レコード数][6レコード構成]

            ptr = 0;
            // The UVs spread the texture once over the whole grid. Each value reduces to an index
            // ratio, e.g. h*cell_height/height = h/line. With row 4, the cell at ix=1 gets u from
            // 0.25 to 0.5.
            for (int iy = 0; iy < line; iy++) {
                for (int ix = 0; ix < row; ix++) {
                    int w = ix;
                    int h = iy;

                    // t_upper is the v of the cell's bottom vertices (0 and 2) and t_lower the v
                    // of its top vertices (1 and 3), so v grows upward with y.
                    float t_upper = ((float)h * cell_height) / height;
                    float t_lower = ((float)(h + 1) * cell_height) / height;
                    float t_left = ((float)w * cell_width) / width;
                    float t_right = ((float)(w + 1) * cell_width) / width;

                    uv[ptr].x = t_left;
                    uv[ptr].y = t_upper;

                    uv[ptr + 1].x = t_left;
                    uv[ptr + 1].y = t_lower;

                    uv[ptr + 2].x = t_right;
                    uv[ptr + 2].y = t_upper;

                    uv[ptr + 3].x = t_right;
                    uv[ptr + 3].y = t_lower;

                    ptr += 4;
                }
            }

            mesh.uv = uv;

            // The mesh is newly created on every call; the caller holds it, and nothing here
            // caches it except Initialize.
            return mesh;
        }
        public static Mesh CreateMesh(float width, float height, int row, int line, rAnchor.At anchor) {
            Mesh mesh = new Mesh();

            int cellCount = row * line;

            //各四角形の幅と高さ
            float cell_height = height / line;
            float cell_width = width / row;


            // An anchor value not listed in the switch leaves both offsets at zero, the same
            // result as LowerLeft.
            float sx = 0.0f;
            float sy = 0.0f;
            switch (anchor) {
                // Example: UpperLeft on a single 2x1 cell gives sy = -1, so the quad covers x 0..2
                // and y -1..0 and the origin is its top-left corner.
                case rAnchor.At.UpperLeft:			// 左上
                    sy = -height;
                    break;
                case rAnchor.At.UpperCenter:		// 上辺中央
                    sx = -width / 2.0f;
                    sy = -height;
                    break;
                case rAnchor.At.UpperRight:			// 右上
                    sx = -width;
                    sy = -height;
                    break;
                case rAnchor.At.MiddleLeft:			// 左辺中央
                    sy = -height / 2.0f;
                    break;
                case rAnchor.At.MiddleCenter:		// 画像中央
                    sx = -width / 2.0f;
                    sy = -height / 2.0f;
                    break;
                case rAnchor.At.MiddleRight:		// 右辺中央
                    sx = -width;
                    sy = -height / 2.0f;
                    break;
                case rAnchor.At.LowerLeft:			// 左下
                    break;
                case rAnchor.At.LowerCenter:		// 下辺中央
                    sx = -width / 2.0f;
                    break;
                case rAnchor.At.LowerRight:			// 右下
                    sx = -width;
                    break;
            }


            //virtices-----------------------------------
            Vector3[] vertices = new Vector3[cellCount * 4];	//[頂点数][XYZ]

            Vector3 pos = new Vector3();

            int ptr = 0;
            for (int y = 0; y < line; y++) {
                // From here on the vertex, triangle and UV layout is the same as in the centred
                // overload, apart from the anchor offset.
                float t_y = sy + pos.y + (y * cell_height);
                for (int x = 0; x < row; x++) {
                    float t_x = sx + pos.x + (x * cell_width);

                    vertices[ptr].x = t_x;
                    vertices[ptr].y = t_y;
                    vertices[ptr].z = pos.z;

                    vertices[ptr + 1].x = t_x;
                    vertices[ptr + 1].y = t_y + cell_height;
                    vertices[ptr + 1].z = pos.z;

                    vertices[ptr + 2].x = t_x + cell_width;
                    vertices[ptr + 2].y = t_y;
                    vertices[ptr + 2].z = pos.z;

                    vertices[ptr + 3].x = t_x + cell_width;
                    vertices[ptr + 3].y = t_y + cell_height;
                    vertices[ptr + 3].z = pos.z;

                    ptr += 4;
                }
            }

            mesh.vertices = vertices;


            //Triangles--------------------------------
            int[] triangles = new int[cellCount * 6];	//[レコード数][6レコード構成]

            int count = 0;
            ptr = 0;
            for (int i = 0; i < cellCount; i++) {
                int j = i * 6;

                // Indexing with j+k gives the same two triangles per cell as the j++ form in the
                // other overload.
                triangles[j] = count;
                triangles[j + 1] = count + 1;
                triangles[j + 2] = count + 2;
                triangles[j + 3] = count + 2;
                triangles[j + 4] = count + 1;
                triangles[j + 5] = count + 3;

                count += 4;
            }

            mesh.triangles = triangles;


            //UV-------------------------------------------------
            Vector2[] uv = new Vector2[cellCount * 4];	//[レコード数][6レコード構成]

            ptr = 0;
            for (int iy = 0; iy < line; iy++) {
                for (int ix = 0; ix < row; ix++) {
                    int w = ix;
                    int h = iy;

                    // The UVs depend only on the cell indices, so the anchor does not change them.
                    float t_upper = ((float)h * cell_height) / height;
                    float t_lower = ((float)(h + 1) * cell_height) / height;
                    float t_left = ((float)w * cell_width) / width;
                    float t_right = ((float)(w + 1) * cell_width) / width;

                    uv[ptr].x = t_left;
                    uv[ptr].y = t_upper;

                    uv[ptr + 1].x = t_left;
                    uv[ptr + 1].y = t_lower;

                    uv[ptr + 2].x = t_right;
                    uv[ptr + 2].y = t_upper;

                    uv[ptr + 3].x = t_right;
                    uv[ptr + 3].y = t_lower;

                    ptr += 4;
                }
            }

            mesh.uv = uv;

            return mesh;
        }

        #endregion

    }
}
