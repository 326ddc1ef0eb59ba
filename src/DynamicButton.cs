/*
 * Restyles a whole button at once from one of three serializable ButtonStyle presets. The public
 * Show methods pick a preset, and SetStyle applies its colours and effect flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

//Dynamic Button allows us to update the styles of entire buttons at once
public class DynamicButton : MonoBehaviour 
{

	public ButtonStyle DefaultStyle;
	public ButtonStyle FacebookStyle;
	public ButtonStyle TwitterStyle;

	public Image     outlineImage;
	public Image     baseImage;
	public Image     highlightImage;
	public Image     iconImage;
	public Shadow[]  shadows;
	public Outline[] outlines;


	/// <summary>
	/// All four images must be assigned, and every listed Shadow and Outline is switched on or off.
	/// Outline derives from Shadow, so a component in both arrays ends with the outline flag,
	/// because that loop runs second.
	/// </summary>
	private void SetStyle(ButtonStyle newStyle)
	{
		outlineImage.color    = newStyle.outlineColour;
		baseImage.color       = newStyle.baseColour;
		highlightImage.color  = newStyle.highlightColour;
		iconImage.color       = newStyle.iconColour;

		foreach (var shadow in shadows)
		{
			shadow.enabled = newStyle.hasShadows;
		}
		
		foreach (var outline in outlines)
		{
			outline.enabled = newStyle.hasOutlines;
		}
	}
	
	public void ShowFacebookStyle()
	{
		SetStyle(FacebookStyle);
	}

	public void ShowTwitterStyle()
	{
		SetStyle(TwitterStyle);
	}

	public void ShowDefaultStyle()
	{
		SetStyle(DefaultStyle);
	}
}

[Serializable]
public class ButtonStyle
{
	public Color baseColour;
	public Color outlineColour;
	public Color highlightColour;
	public Color iconColour;

	/// <summary>
	/// These default to off, so a style enables effects only when they are set explicitly.
	/// </summary>
	public bool hasShadows = false;
	public bool hasOutlines = false;
}
