/*
 * At Start, or from the Combine context menu, packs the distinct main textures of objectsToCombine
 * into one square grid atlas, rewrites each mesh's UVs to point at its texture's cell, gives every
 * object a shared material using the atlas, then merges all meshes into one mesh on this object.
 * The texture table built while packing carries each texture's cell into the UV pass. Nothing
 * happens with fewer than two objects.
 */
using UnityEngine;
using System.Collections;

public class CombineMeshesAndTextures : MonoBehaviour
{
    public GameObject[] objectsToCombine;
    public bool useMipMaps = true;
    public TextureFormat textureFormat = TextureFormat.RGB24;

    void Start()
    {
        Combine();
    }

    [ContextMenu("Combine")]
    void Combine()
    {
        int textureWidth;
        int numTextures;
        int atlasSize;

        Texture2D atlas;
        Material atlasMaterial;
        Texture2D albedoCopy;
        Mesh newMesh;
        Hashtable textureStore = new Hashtable();

        if (objectsToCombine.Length > 1)
        {
            // Each texture is taken to be square and as wide as the first one, since each is
            // copied as a textureWidth by textureWidth block.
            textureWidth = objectsToCombine[0].GetComponent<Renderer>().material.mainTexture.width;
            numTextures = GetTextureSize(objectsToCombine);
            // Example: three distinct 512-pixel textures give a 2 by 2 grid and a 1024-pixel
            // atlas.
            atlasSize = numTextures * textureWidth;

            atlas = new Texture2D(atlasSize, atlasSize, textureFormat, useMipMaps);

            for (int i = 0; i < objectsToCombine.Length; ++i)
            {
                albedoCopy = (Texture2D)objectsToCombine[i].GetComponent<Renderer>().material.mainTexture;

                if (!textureStore.ContainsKey(albedoCopy))
                {
                    // The table's count before adding is this texture's index n, placed at column
                    // n % grid and row n / grid; the third texture (n = 2) in a 2 grid lands at
                    // pixel offset (0, 512).
                    atlas.SetPixels((textureStore.Count % numTextures) * textureWidth, (textureStore.Count / numTextures) * textureWidth, textureWidth, textureWidth, albedoCopy.GetPixels());
                    textureStore.Add(albedoCopy, new Vector2(textureStore.Count % numTextures, textureStore.Count / numTextures));
                }
            }
            atlas.Apply();

            atlasMaterial = new Material(objectsToCombine[0].GetComponent<Renderer>().material);
            atlasMaterial.mainTexture = atlas;

            for (int i = 0; i < objectsToCombine.Length; ++i)
            {
                newMesh = objectsToCombine[i].GetComponent<MeshFilter>().mesh;
                Vector2[] newUVs = new Vector2[newMesh.uv.Length];

                if (textureStore.ContainsKey(objectsToCombine[i].GetComponent<Renderer>().material.mainTexture))
                {
                    Vector2 pos = (Vector2)textureStore[objectsToCombine[i].GetComponent<Renderer>().material.mainTexture];
                    for (int index = 0; index < newMesh.uv.Length; ++index)
                    {
                        // Shrinks the UV into one cell and shifts it to this texture's cell; uv
                        // (1, 1) in cell (0, 1) of a 2 grid becomes (0.5, 1).
                        newUVs[index] = newMesh.uv[index] / (float)numTextures;
                        newUVs[index].x += pos.x / numTextures;
                        newUVs[index].y += pos.y / numTextures;
                    }
                }
                newMesh.uv = newUVs;
                objectsToCombine[i].GetComponent<Renderer>().material = atlasMaterial;
            }

            int combineCount = 0;
            CombineInstance[] combineArr = new CombineInstance[objectsToCombine.Length];
            for (int i = 0; i < objectsToCombine.Length; ++i)
            {
                // combineCount ends equal to the array length, which is above 1 in this branch.
                ++combineCount;
                combineArr[i].mesh = objectsToCombine[i].GetComponent<MeshFilter>().mesh;
                combineArr[i].transform = objectsToCombine[i].transform.localToWorldMatrix;
                combineArr[i].subMeshIndex = 0;
            }

            if (combineCount > 1)
            {
                MeshFilter combinedFilter = gameObject.AddComponent<MeshFilter>();
                MeshRenderer combinedRenderer = gameObject.AddComponent<MeshRenderer>();
                combinedFilter.mesh = new Mesh();
                // Merged into a single submesh with each object's world matrix baked in.
                combinedFilter.mesh.CombineMeshes(combineArr, true, true);
                combinedRenderer.material = atlasMaterial;
            }
            Resources.UnloadUnusedAssets();
        }
    }

    int GetTextureSize(GameObject[] o)
    {
        ArrayList textures = new ArrayList();
        for (int i = 0; i < o.Length; i++)
        {
            if (!textures.Contains(o[i].GetComponent<Renderer>().material.mainTexture))
            {
                textures.Add(o[i].GetComponent<Renderer>().material.mainTexture);
            }
        }
        // Returns the grid side: 1 for one distinct texture, 2 for up to 4, 4 for up to 16, 8 for
        // up to 64, and 0 above that.
        if (textures.Count == 1)
        {
            return 1;
        }
        else if (textures.Count < 5)
        {
            return 2;
        }
        else if (textures.Count < 17)
        {
            return 4;
        }
        else if (textures.Count < 65)
        {
            return 8;
        }
        return 0;
    }
}
