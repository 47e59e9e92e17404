// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text and colour so the host can show them.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] private string _text = "";
	[SerializeField] private Color _color = Color.white;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>Builds the mesh in the library; here the text is already kept as set.</summary>
	public void Commit()
	{
	}
}
