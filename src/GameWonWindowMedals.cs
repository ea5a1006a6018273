/*
 * Lays out one image per earned medal from a pool of image objects that grows by cloning its first
 * entry. Types appear in the dictionary's key order, each repeated by its count, with None
 * skipped, and pool entries past the last medal are switched off. For example, two of one type and
 * one of another with a pool of two clones one entry and shows three.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameWonWindowMedals : MonoBehaviour
{
	public List<GameObject> Pull;

	public void Show(Dictionary<FightMedals.MedalType, int> medalsCounter, Dictionary<FightMedals.MedalType, Sprite> medalsSprite)
	{
		FightMedals.MedalType[] medalTypes = medalsCounter.Keys.ToArray();
		int i = 0;
		for (int j = 0; j < medalTypes.Length; j++)
		{
			if (medalTypes[j] != FightMedals.MedalType.None)
			{
				for (int k = 0; k < medalsCounter[medalTypes[j]]; k++)
				{
					if (i == Pull.Count)
					{
						GenerateImage();
					}
					// medalsSprite must hold a sprite for every type shown here.
					Pull[i].GetComponentInChildren<Image>(true).sprite = medalsSprite[medalTypes[j]];
					Pull[i].SetActive(true);
					i++;
				}
			}
		}
		while (i < Pull.Count)
		{
			Pull[i++].SetActive(false);
		}
	}

	private void GenerateImage()
	{
		GameObject medal = Instantiate(Pull[0], Pull[0].transform.parent);
		Pull.Add(medal);
	}
}
