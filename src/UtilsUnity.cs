/*
 * Static Unity helpers for reparenting without changing local transform values, loading resources
 * into textures and sprites, scaling a sprite to a target size, downloading a texture, and
 * retiling a cube's UVs to its scale. The IEnumerator methods run only when started with
 * StartCoroutine, and each yields at least once before touching its target.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UtilsUnity
{
    public delegate void TaskDelegate(Object o);
	
	/// <summary>
	/// Sets parent of the GameObject. The localPosition, localRotation and localScale does not modify.
	/// </summary>
	/// <param name="gameObject">GameObject that needs the parent set.</param>
	/// <param name="parent">New parent of the GameObject.</param>
	/// <returns>Nothing</returns>
	public static void SetParent(GameObject gameObject, GameObject parent) {
		Transform transform = gameObject.transform;
		Vector3 previousLocalPosition = transform.localPosition;
		Quaternion previousLocalRotation = transform.localRotation;
		Vector3 previousLocalScale = transform.localScale;
		
		if (parent != null) {
			// SetParent keeps world position by default, which changes the local values; restoring
			// them afterwards keeps the object's pose relative to the new parent.
			transform.SetParent(parent.transform);
		} else {
			transform.parent = null;
		}

		transform.localPosition = previousLocalPosition;
		transform.localRotation = previousLocalRotation;
		transform.localScale = previousLocalScale;
	}

    public static IEnumerator AddTextureToImage(GameObject image, string resourcePath) {
        Texture texture = Resources.Load<Texture>(resourcePath);
        // Resources.Load is synchronous; yielding the result only delays the assignment by a
        // frame.
        yield return texture;
        image.GetComponent<Renderer>().material.mainTexture = texture;
    }

    public static IEnumerator AddSpriteToImage(Image image, string resourcePath) {
        Texture2D texture = Resources.Load<Texture2D>(resourcePath);
        yield return texture;
        // A missing resource leaves the current sprite unchanged.
        if (texture != null) {
            image.overrideSprite = CreateSpriteFromTexture(texture);
        }
    }

    public static IEnumerator SetSprite(SpriteRenderer spriteRenderer, string resourcePath, Vector2 spriteDimensions) {
        Texture2D texture = Resources.Load<Texture2D>(resourcePath);
        yield return texture;
        if (texture != null) {
            spriteRenderer.sprite = CreateSpriteFromTexture(texture);
            ScaleSpriteRenderer(spriteRenderer, spriteDimensions);
        }
    }

    public static Sprite CreateSpriteFromTexture(Texture2D texture) {
        // Uses the whole texture with a centred pivot.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static void ScaleSpriteRenderer(SpriteRenderer spriteRenderer, Vector2 spriteDimensions) {
        Sprite sprite = spriteRenderer.sprite;
        // Figure out how much we have to scale in each dimension to get the image to be the right size for the screen.
        float x = sprite.pixelsPerUnit * spriteDimensions.x / sprite.rect.width;
        float y = sprite.pixelsPerUnit * spriteDimensions.y / sprite.rect.height;
        // With 100 pixels per unit, a 200-pixel-wide sprite and a target width of 1, x = 100 * 1 /
        // 200 = 0.5, shrinking its natural 2-unit width to 1.
        spriteRenderer.transform.localScale = new Vector3(x, y, 1);
    }
    
    public static IEnumerator LoadFromCacheOrDownload(string url, TaskDelegate assetHandler) {
        // Waits frame by frame until the cache system is ready before starting the request.
        while (!Caching.ready) {
            yield return null;
        }

        WWW www = new WWW(url);
        yield return www;

        // On error only the message is logged and assetHandler is not called; the request is
        // disposed either way.
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
            yield return null;
        } else {
            assetHandler(www.texture);
        }
        www.Dispose();
    }
	
	public static void ReCalcCubeTexture(GameObject cube) {
		Vector3 size = cube.transform.localScale;
		float sizeX = size.x;
		float sizeZ = size.z;
		float sizeY = size.y;
		
		// MeshFilter.mesh gives this object its own mesh copy, so editing UVs does not change
		// other objects sharing the mesh.
		Mesh mesh = cube.GetComponent<MeshFilter>().mesh;
		Vector2[] uv = mesh.uv;

		// Indexes up to 23 assume a 24-vertex cube mesh, four per face; each face's UVs span the
		// two scale axes it lies along, so a cube scaled (2,1,3) gets u 0 to 2 and v 0 to 1 on
		// faces along X and Y, letting a repeating texture tile rather than stretch.
		uv[2] = new Vector2(0, sizeY);
		uv[3] = new Vector2(sizeX, sizeY);
		uv[0] = new Vector2(0, 0);
		uv[1] = new Vector2(sizeX, 0);
		
		uv[6] = new Vector2 (0, sizeY);
		uv[7] = new Vector2 (sizeX, sizeY);
		uv[10] = new Vector2 (0, 0);
		uv[11] = new Vector2 (sizeX, 0);
		
		uv[19] = new Vector2 (0, sizeY);
		uv[17] = new Vector2 (sizeZ, sizeY);
		uv[16] = new Vector2 (0, 0);
		uv[18] = new Vector2 (sizeZ, 0);
				
		uv[23] = new Vector2 (0, sizeY);
		uv[21] = new Vector2 (sizeZ, sizeY);
		uv[20] = new Vector2 (0, 0);
		uv[22] = new Vector2 (sizeZ, 0);
				
		uv[4] = new Vector2 (0, sizeZ);
		uv[5] = new Vector2 (sizeX, sizeZ);
		uv[8] = new Vector2 (0, 0);
		uv[9] = new Vector2 (sizeX, 0);
		
		uv[15] = new Vector2 (0, sizeZ);
		uv[13] = new Vector2 (sizeX, sizeZ);
		uv[12] = new Vector2 (0, 0);
		uv[14] = new Vector2 (sizeX, 0);
		
		mesh.uv = uv;
		mesh.name = "Cube Instance";
	}
}
