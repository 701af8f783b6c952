using System.Collections.Generic;
using UnityEngine;

// Photos shown in picture frames, by frame shape.
public class FramePhotoList : ScriptableObject {
	public List<Texture2D> landscapePhotos = new List<Texture2D>();
	public List<Texture2D> portraitPhotos = new List<Texture2D>();
	public List<Texture2D> squarePhotos = new List<Texture2D>();
}
