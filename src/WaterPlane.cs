/*
 * Builds a flat grid mesh of _rowCount by _colCount vertices. Each time the object is about to
 * render, it reshapes the mesh to follow WaterManager's wave heights. When the camera has changed,
 * each vertex is first placed again by casting a ray through evenly spaced viewport points onto
 * this object's plane. Otherwise the previous positions are reused. Vertices are stored
 * column-major, at index row + col * _rowCount.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class WaterPlane : MonoBehaviour {

	[SerializeField] private float _width;
	[SerializeField] private float _height;
	[SerializeField] private int _rowCount;
	[SerializeField] private int _colCount;

	private MeshFilter _meshFilter;
	private WaterManager _waterManager;
	private Vector3 _lastCameraPosition;
	private Quaternion _lastCameraRotation;
	private Camera _lastCamera;
	
	private void Awake() {
		_meshFilter = gameObject.AddComponent<MeshFilter>();
	}

	private void Start() {
		_waterManager = SingletonBehaviour<WaterManager>.Instance;
		
		Vector3[] vertices = new Vector3[_rowCount * _colCount];
		Vector3[] normals = new Vector3[_rowCount * _colCount];
		Vector2[] uvs = new Vector2[_rowCount * _colCount];

		int colTris = _colCount - 1;
		int rowTris = _rowCount - 1;
		int rects = colTris * rowTris;
		// Each cell between four neighbouring vertices becomes two triangles. A 3 by 3 grid gives
		// 4 cells, 8 triangles and 24 indices.
		int triCount = rects * 2;
		
		int[] tris = new int[triCount * 3];

		for (int row = 0; row < _rowCount; ++row) {
			for (int col = 0; col < _colCount; ++col) {
				Vector3 vertex = PositionFromIndex(row, col);

				// Positions run from -0.5 to 0.5, so adding 0.5 maps the UVs to 0 to 1 before the
				// grid is scaled.
				uvs[row + col * _rowCount] = new Vector2(vertex.x + 0.5f, vertex.z + 0.5f);
				
				vertex.x *= _width;
				vertex.z *= _height;

				vertices[row + col * _rowCount] = vertex;
				normals[row + col * _rowCount] = Vector3.up;
			}
		}

		for (int col = 0; col < colTris; ++col) {
			for (int row = 0; row < rowTris; ++row) {
				int i = (col + row * colTris) * 6;

				int topLeft = row + col * _rowCount;
				int topRight = row + 1 + col * _rowCount;
				int bottomLeft = row + (col + 1) * _rowCount;
				int bottomRight = row + 1 + (col + 1) * _rowCount;

				tris[i + 0] = topLeft;
				tris[i + 1] = bottomLeft;
				tris[i + 2] = topRight;

				tris[i + 3] = topRight;
				tris[i + 4] = bottomLeft;
				tris[i + 5] = bottomRight;
			}
		}

		_meshFilter.mesh.MarkDynamic();
		_meshFilter.mesh.vertices = vertices;
		_meshFilter.mesh.normals = normals;
		_meshFilter.mesh.uv = uvs;
		_meshFilter.mesh.triangles = tris;
	}

	private Vector3 PositionFromIndex(int x, int y) {
		// x indexes rows and y indexes columns. With _rowCount 5, row 2 gives 2/4 - 0.5 = 0.
		return new Vector3(x / (_rowCount - 1f) - 0.5f, 0, y / (_colCount - 1f) - 0.5f);
	}
	
	private void OnWillRenderObject() {
		Vector3[] vertices = _meshFilter.mesh.vertices;
		Vector3[] normals = _meshFilter.mesh.normals;

		Plane grid = new Plane(transform.up, transform.position);
		
		Camera camera = Camera.current;
		
		bool raycast = false;
		
		// Rays are cast again only when the rendering camera, its position or its rotation differs
		// from the last call.
		if (_lastCamera != camera || _lastCameraPosition != camera.transform.position
		    || _lastCameraRotation != camera.transform.rotation) {
			raycast = true;
			_lastCamera = camera;
			_lastCameraPosition = camera.transform.position;
			_lastCameraRotation = camera.transform.rotation;
		}

		for (int row = 0; row < _rowCount; ++row) {
			for (int col = 0; col < _colCount; ++col) {
				Vector3 vertex;
				
				if (raycast) {
					Vector3 viewport = new Vector3(row / (_rowCount - 1f), col / (_colCount - 1f), 0);
					Ray ray = camera.ViewportPointToRay(viewport);
					float dist;
					if (grid.Raycast(ray, out dist)) {
						vertex = ray.GetPoint(dist);
					} else {
						// A ray that misses the plane puts its vertex at the far clip distance
						// along the ray.
						vertex = ray.GetPoint(camera.farClipPlane);
					}
				} else {
					vertex = vertices[row + col * _rowCount];
				}

				Vector2 location = new Vector2(vertex.x, vertex.z);
				WaterManager.WaveResult result = _waterManager.GetWaveResult(location);
				
				// Only height and normal come from the water. x and z keep their raycast or stored
				// values, so later frames without raycasting sample the same spots.
				vertex.y = result.Height;

				vertices[row + col * _rowCount] = vertex;
				normals[row + col * _rowCount] = result.Normal;
			}
		}

		_meshFilter.mesh.MarkDynamic();
		_meshFilter.mesh.vertices = vertices;
		_meshFilter.mesh.normals = normals;
	}
}
