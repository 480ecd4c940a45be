/*
 * Stacks the visible objective rows in the editor panel and asks the editor to refresh objectives
 * when the panel opens.
 */
using UnityEngine;

public class EditorLevelObjectives : MonoBehaviour
{
	public GameObject[] Objectives;

	void Start()
	{

	}

	void Update()
	{
		
	}

	void FixedUpdate()
	{
		// Visible rows start at y -60 and step down by 37, so three rows sit at -60, -97 and -134.
		int x = 20;
		int y = -60;

		foreach (GameObject obj in Objectives)
		{
			if (obj.transform.localScale != Vector3.zero)
			{
				obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(x,y);
				y -= 37;
			}
		}
	}

	void OnEnable()
	{
		if (BoardEditor.instance)
		{
			BoardEditor.instance.UpdateBoardObjectives();
		}
	}

	public void Close()
	{
		Utils.CloseDialog(gameObject,0f);
	}
}
