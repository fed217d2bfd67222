using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track: rows of items, one string a row and a character a lane (left, centre, right).
/// C coin, B bill, N sprint, M magnet, X multiply, 1-4 symbols, O barricade, . nothing.
/// Rows left behind during a race move ahead by the track's length, so the track never ends.
/// </summary>
public class PatternSystem : MonoBehaviour
{
	public static PatternSystem instance;

	public string[] rows = {
		"C.C", ".C.", "B.O", ".N.", "O.C", ".C.", ".1.", "C.O", ".M.", ".2.",
		"O.B", ".C.", ".X.", "C.O", ".3.", ".C.", ".4.", ".O.", "C.C", ".B."
	};
	public float rowDistance = 10f;
	public float startZ = 30f;

	private List<Transform> rowObjects = new List<Transform>();
	private bool loadingComplete;

	const string itemChars = "CBNMX1234O";

	void Awake() {
		instance = this;
	}

	void Start() {
		StartCoroutine(LoadRows());
	}

	/// <summary>
	/// Builds one row a frame.
	/// </summary>
	IEnumerator LoadRows() {
		for (int i = 0; i < rows.Length; i++) {
			GameObject row = new GameObject("Row" + i);
			row.transform.SetParent(transform);
			row.transform.localPosition = new Vector3(0f, 0f, startZ + i * rowDistance);
			for (int lane = 0; lane < rows[i].Length; lane++) {
				int type = itemChars.IndexOf(rows[i][lane]);
				if (type >= 0) {
					GameObject go = new GameObject(((Item.TypeItem)type).ToString());
					go.transform.SetParent(row.transform);
					go.transform.localPosition = new Vector3((lane - 1) * GameController.instace.GetSizeLaneX(), 0f, 0f);
					go.AddComponent<BoxCollider>().isTrigger = true;
					go.AddComponent<Item>().typeItem = (Item.TypeItem)type;
				}
			}
			rowObjects.Add(row.transform);
			yield return null;
		}
		loadingComplete = true;
	}

	public int GetLoadingPercent() {
		return rowObjects.Count * 100 / rows.Length;
	}

	public bool GetLoadingComplete() {
		return loadingComplete;
	}

	void Update() {
		Controller player = GameController.instace.GetPlayerController();
		if (player == null || !GameAttribute.gameAttribute.isPlaying) {
			return;
		}
		foreach (Transform row in rowObjects) {
			if (row.position.z < player.transform.position.z - rowDistance) {
				row.position += new Vector3(0f, 0f, rows.Length * rowDistance);
				ShowItems(row);
			}
		}
	}

	public void ResetPattern() {
		for (int i = 0; i < rowObjects.Count; i++) {
			rowObjects[i].localPosition = new Vector3(0f, 0f, startZ + i * rowDistance);
			ShowItems(rowObjects[i]);
		}
	}

	private void ShowItems(Transform row) {
		foreach (Transform item in row) {
			item.gameObject.SetActive(true);
		}
	}
}
