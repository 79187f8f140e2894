/*
 * Rescales a GridLayoutGroup's cells to follow this rect's size relative to the parent
 * CanvasScaler's reference resolution. The factor comes from height when the scaler matches height
 * exactly and from width when it matches width exactly. Any other setup logs an error and leaves
 * the grid unchanged.
 */
using Homebrew;
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutResizer : MonoBehaviour
{
	private enum ScaleType
	{
		Width,
		Height
	}
	[SerializeField] private GridLayoutGroup _grid;
	[SerializeField] [Foldout("Debug", false)] private float referenceWidth;
	[SerializeField] [Foldout("Debug", false)] private float referenceHeight;
	private CanvasScaler _canvasScaler;

	private RectTransform _rect;
	void Awake()
	{
		_rect = GetComponent<RectTransform>();
		_canvasScaler = GetComponentInParent<CanvasScaler>();

		referenceHeight = _canvasScaler.referenceResolution.y;
		referenceWidth = _canvasScaler.referenceResolution.x;
		// The designer-set cell width is the base for every later resize, and it is used for both
		// sides, so cells always come out square.
		originalElementWidth = _grid.cellSize.x;
	}

    void Start()
    {
        OnEnable();
    }

	private float originalElementWidth;

	void OnEnable()
	{
		Debug.Log(_rect.rect.size);

		float newScale;
		if (_canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
		{
			if (_canvasScaler.matchWidthOrHeight == 1)
			{
				//scale with height
				newScale =  _rect.rect.size.y / referenceHeight;
			}
			else if (_canvasScaler.matchWidthOrHeight == 0)
			{
				//scale with width
				newScale = _rect.rect.size.x / referenceWidth; 
			}
			else
			{
				Debug.LogError("Canvas not set up for scaling grid layout.");
				return;
			}

		}
		else
		{
			Debug.LogError("Canvas not set up for scaling grid layout.");
			return;
		}

		Debug.LogError(newScale);
		// With a reference width of 1920 and a 960-wide rect, the factor is 0.5, so a 200 cell
		// becomes 100 by 100.
		Vector2 newSize = new Vector2(originalElementWidth * newScale, originalElementWidth * newScale);

		gameObject.GetComponent<GridLayoutGroup>().cellSize = newSize;
	}
}
