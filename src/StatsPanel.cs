/*
 * Shows a level as the first l icons full and the rest empty; a level of 2 on five icons fills
 * two.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour
{
	public Sprite fullImage;

	public Sprite emptyImage;

	public Image[] icons;

	public void SetLevel(int l)
	{
		l = Mathf.Clamp(l, 0, icons.Length);
		for (int i = 0; i < icons.Length; ++i)
		{
			if (i < l)
			{
				icons[i].sprite = fullImage;
			}
			else
			{
				icons[i].sprite = emptyImage;
			}
		}
	}
}
