/*
 * Drives a mouse-controlled map editor. Each frame Update raycasts the cursor onto the map,
 * truncates the hit to integer map coordinates for the marker, and either paints a square brush of
 * the selected tile, picks up the tile under the cursor, or adds or deletes an object there,
 * depending on mode. The scroll wheel steps through tile or object types, or with Ctrl resizes the
 * brush. MapHandler holds the map and is initialised from the assigned text asset in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapEditorHandler : MonoBehaviour {

	public int showerSegments;

	public Text console;
	public InputField textBox;

	public TextAsset map;

	bool mode; //false for ground mode, true for objects
	/// <summary>
	/// placing indexes OBJECT_NAMES in object mode and TILE_NAMES in tile mode; size is the brush
	/// radius.
	/// </summary>
	int markerX, markerZ, placing, size;
	Transform marker;
	Camera mainCamera;
	MapHandler mapHandler;
	TextureShower textureShower;

	void Start() {
		mainCamera = Camera.main;
		mapHandler = GameObject.Find("MapHandler").GetComponent<MapHandler>();
		textureShower = GameObject.Find("TextureShower").GetComponent<TextureShower>();

		marker = GameObject.Find("Marker").transform;

		mapHandler.Initialise(map);
	}

	void Update() {
		/*Zoom in and out*/
		float scroll = Input.GetAxis("Mouse ScrollWheel");

		/*Position Marker*/
		Vector3 worldPos = Vector3.zero;

		if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100.0f)) {
			worldPos = hit.point;
			if (hit.collider != null) {
				Vector3 mapPos = mapHandler.transform.InverseTransformPoint(hit.point);
				// Casting truncates toward zero, e.g. 3.7 gives 3 and -0.5 gives 0.
				int newX = (int)mapPos.x;
				int newZ = (int)mapPos.z;
				// The console is rewritten only when the marker moves to another cell.
				if (newX != markerX || newZ != markerZ) {
					console.text = "Placing: " + (mode ? Constant.OBJECT_NAMES[placing] : Constant.TILE_NAMES[placing]) + "(" + placing + ")" + " @ (" + newX + "," + newZ + ") [" + mapHandler.GetTile(newX, newZ) + "]";
				}
				markerX = newX;
				markerZ = newZ;
				marker.transform.localPosition = new Vector3(markerX, 0.0f, markerZ);

				if (mode) {
					/*Add object*/
					if (Input.GetMouseButtonDown(0)) {
						if (!EventSystem.current.IsPointerOverGameObject()) {
							mapHandler.AddObject(markerX, markerZ, placing, textBox.text);
						}
					}
					/*Remove object*/
					if (Input.GetKeyDown(KeyCode.Delete)) {
						mapHandler.RemoveObject(markerX, markerZ);
					}
				} else {
					/*Place tile*/
					if (Input.GetMouseButton(0)) {
						if (!EventSystem.current.IsPointerOverGameObject()) {
							// The brush covers (2 * size + 1) squared cells, e.g. size 2 paints 5
							// by 5 = 25, and coordinates past the map edge are passed on
							// unchanged.
							for (int x = markerX - size; x <= markerX + size; x++) {
								for (int z = markerZ - size; z <= markerZ + size; z++) {
									mapHandler.UpdateTile(x, z, placing);
								}
							}
						}
					}
					/*Grab tile*/
					if (Input.GetMouseButton(2)) {
						// The middle button copies the tile under the marker into placing.
						if (!EventSystem.current.IsPointerOverGameObject()) {
							UpdatePlacing(mapHandler.GetTile(markerX, markerZ));
						}
					}
				}
			}
		}

		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
			/*Mouse wheel up*/
			if (scroll > 0) {
				// size stays between 0 and 25.
				if (size > 0) size--;
			}
			/*Mouse wheel down*/
			if (scroll < 0) {
				if (size < 25) size++;
			}
		} else {
			/*Mouse wheel up*/
			if (scroll > 0) {
				if (placing > 0) UpdatePlacing(placing - 1);
			}
			/*Mouse wheel down*/
			if (scroll < 0) {
				if (placing < (mode ? Constant.OBJECT_NAMES.Length : Constant.TILE_NAMES.Length) - 1) UpdatePlacing(placing + 1);
			}
		}

		if (!mode)
			textureShower.SetUv(placing % showerSegments, placing / showerSegments);
	}

	void UpdatePlacing(int newPlacing) {
		placing = newPlacing;
		console.text = "Placing: " + (mode ? Constant.OBJECT_NAMES[placing] : Constant.TILE_NAMES[placing]) + "(" + placing + ")" + " @ (" + markerX + "," + markerZ + ") [" + mapHandler.GetTile(markerX, markerZ) + "]";
	}

	string GetTileName(int type) {
		if (type < Constant.TILE_NAMES.Length) {
			return Constant.TILE_NAMES[mapHandler.GetTile(markerX, markerZ)];
		}
		return "Invalid (" + type + ")";
	}

	public void Save() {
		mapHandler.SaveMap();
	}

	public void ClearMap() {
		mapHandler.ClearMap(Constant.TILE_WATER);
	}

	public void SwitchMode() {
		mode = !mode;
		// Both lists restart at index 1 after a switch.
		placing = 1;
		console.text = "Placing: " + (mode ? Constant.OBJECT_NAMES[placing] : Constant.TILE_NAMES[placing]) + "(" + placing + ")" + " @ (" + markerX + "," + markerZ + ")";
		// Update points this preview at column placing % showerSegments and row placing /
		// showerSegments, e.g. 8 segments and tile 11 give (3, 1).
		textureShower.gameObject.SetActive(!mode);
	}
}
