/*
 * Shows a scrolling list of country flags with a small pool of row elements that are recycled as
 * the content scrolls, so only as many rows exist as Elements holds, however many flags there are.
 * Show sizes the content to fit every flag, scrolls to the player's current region and fills the
 * pool around it. ContentMove is then expected on each scroll, moving rows from one end of the
 * pool to the other. Choose stores the picked flag's name as the player's region, hides the menu
 * and asks the PlayerNameWindow passed to Show to refresh its flag.
 */
using UnityEngine;

public class FlagsMenu : ElementAnimator
{
	public FlagsMenuElement[] Elements;
	public RectTransform ContentField;

	public Color NormalColor;
	public Color SelectedColor;

	private CountryFlagsList.CountryFlagInfo[] _flagInfos;

	private int _currentFlag;
	private float _elemSpace;

	private int _upElem;
	private int _downElem;

	private Vector2 _lastPosition;
	private float _fieldCenter;

	private PlayerNameWindow _playerNameWindow;

	public void Show(PlayerNameWindow playerNameWindow)
	{
		_playerNameWindow = playerNameWindow;
		Show();
	}

	public override void Show()
	{
		FlagsMenuElement.FlagsMenu = this;
		_flagInfos = CountryFlagsList.GetAllFlags();

		// Rows are spaced by their own height plus a 2-unit gap, and flag n sits at y = -n *
		// _elemSpace.
		_elemSpace = Elements[0].RectTransform.rect.height + 2;
		ContentField.sizeDelta = new Vector2(ContentField.sizeDelta.x, _flagInfos.Length * _elemSpace);
		_fieldCenter = GetComponent<RectTransform>().rect.height / 2;

		_currentFlag = GetFlagIndex(StaticData.PlayerParams.Region);

		_lastPosition = new Vector2(0, 0);
		// Near the end of the list the content is pinned to its bottom edge, past index 2 the
		// current flag is centred, and otherwise it stays at the top. For example, with 50 flags,
		// _elemSpace 40 and _fieldCenter 200, flag 10 gives y = 400 - 200 = 200.
		if (_currentFlag > _flagInfos.Length - 3)
			_lastPosition.y = _flagInfos.Length * _elemSpace - _fieldCenter * 2;
		else if (_currentFlag > 2)
			_lastPosition.y = _elemSpace * _currentFlag - _fieldCenter;
		ContentField.anchoredPosition = _lastPosition;

		// Centres the pool on the current flag, clamped so it stays inside the list; with 7
		// elements and flag 1, firstFlag would be -2 and becomes 0.
		int firstFlag = _currentFlag - Elements.Length / 2;
		if (firstFlag < 0)
			firstFlag = 0;
		else if(firstFlag + Elements.Length > _flagInfos.Length)
			firstFlag = _flagInfos.Length - Elements.Length;

		for (int i = 0; i < Elements.Length; i++)
		{
			int flagIndex = firstFlag + i;
			Elements[i].Show(flagIndex, _flagInfos[flagIndex], new Vector2(0, -_elemSpace * flagIndex), flagIndex == _currentFlag);
		}

		// _upElem and _downElem index the pool elements showing the topmost and bottommost flags,
		// and they wrap around the pool as rows are recycled.
		_upElem = 0;
		_downElem = Elements.Length - 1;

		base.Show();
	}

	private int GetFlagIndex(string flagName)
	{
		for (int i = 0; i < _flagInfos.Length; i++)
			if (_flagInfos[i].Name == flagName)
				return i;

		// An unknown region falls back to the first flag.
		return 0;
	}

	public void ContentMove(Vector2 move)
	{
		float curY = ContentField.anchoredPosition.y;

		// A smaller y than last time means scrolling back toward the start, so the bottom row is
		// moved above the top one until the top row covers the view again.
		if (_lastPosition.y > curY)
		{
			int index;
			while (Elements[_upElem].FlagIndex > 0 && curY < _elemSpace * Elements[_upElem].FlagIndex)
			{
				index = Elements[_upElem].FlagIndex - 1;
				Elements[_downElem].Show(index, _flagInfos[index], new Vector2(0, -_elemSpace * index), index == _currentFlag);
				_upElem = _downElem;
				_downElem--;
				if (_downElem < 0)
					_downElem = Elements.Length - 1;
			}
		}
		else
		{
			int index;
			// Otherwise the top row is moved below the bottom one for as long as the view has
			// passed the end of the top row and flags remain below.
			while (Elements[_downElem].FlagIndex < _flagInfos.Length - 1 && curY > _elemSpace * (Elements[_upElem].FlagIndex + 1))
			{
				index = Elements[_downElem].FlagIndex + 1;
				Elements[_upElem].Show(index, _flagInfos[index], new Vector2(0, -_elemSpace * index), index == _currentFlag);
				_downElem = _upElem;
				_upElem++;
				if (_upElem == Elements.Length)
					_upElem = 0;
			}
		}

		_lastPosition.y = ContentField.anchoredPosition.y;
	}

	public void Choose(int flagIndex)
	{
		StaticData.PlayerParams.Region = _flagInfos[flagIndex].Name;
		Hide();
		_playerNameWindow.RefreshFlag();
	}
}
