/*
 * Cycles a UISprite through a list of image names using left and right arrows. Setting Image
 * checks the name against both the list and the sprite atlas, then shows it without raising
 * ImageChanged. Arrow clicks wrap around the list, show the new image, and then raise
 * ImageChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ImageSelector : MonoBehaviour
{
	public List<string> Images;

	private string _image;
	public string Image
	{
		get
		{
			return _image;
		}
		set
		{
			_image = value;
			Init();
		}
	}

	public event Action<string> ImageChanged;

	private int _imageIndex;
	private UISprite _imageSelectorSprite;

	private void Awake()
	{
		if (Images.Count == 0)
		{
			throw new UnassignedReferenceException("There is no elements in image collection");
		}

		_imageSelectorSprite = transform.FindChildRecursively("Sprite").GetComponent<UISprite>();

		UIEventListener.Get(transform.FindChildRecursively("LeftArrow").gameObject).onClick += LeftArrowOnClick;
		UIEventListener.Get(transform.FindChildRecursively("RightArrow").gameObject).onClick += RightArrowOnClick;
	}

	private void Init()
	{
        // Keeps _imageIndex in step with _image. By the time either check throws, _image has
        // already been assigned.
        _imageIndex = Images.IndexOf(_image);

		if (_imageIndex == -1)
		{  
			throw new InvalidOperationException("There is no such image in collection");
		}
        
		if (_imageSelectorSprite.atlas.spriteList.Any(s => s.name == _image))
		{
			_imageSelectorSprite.spriteName = _image;
		}
		else
		{
			throw new InvalidOperationException("There is no such sprite in atlas");
		}
	}

	private void LeftArrowOnClick(GameObject go)
	{
		Audio.PlayButtonClick();

		// Wraps backwards: at index 0 the index becomes Count and the pre-decrement reads Count -
		// 1, so with three images 0 goes to 2.
		if (_imageIndex == 0)
		{
			_imageIndex = Images.Count;
		}

		_image = Images[--_imageIndex];
		Init();
		OnImageChanged();
	}

	private void RightArrowOnClick(GameObject go)
	{
		Audio.PlayButtonClick();

		// Wraps forwards the same way: from the last index it becomes -1 and the pre-increment
		// reads 0.
		if (_imageIndex == Images.Count - 1)
		{
			_imageIndex = -1;
		}

		_image = Images[++_imageIndex];
		Init();
		OnImageChanged();
	}

	private void OnImageChanged()
	{
		if (ImageChanged != null)
		{
			ImageChanged(_image);
		}
	}
}
