/*
 * Collects meshes with their transform matrices and merges them into one new Mesh on Build. The
 * list is kept across Build calls until Clear, so each Build includes every mesh added since the
 * last Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshBuilder
{
    private List<CombineInstance> combines;

    public MeshBuilder()
    {
        combines = new List<CombineInstance>();
    }

    public void AddMesh(Mesh mesh, Matrix4x4 transformMatrix)
    {
        CombineInstance combineInstance = new CombineInstance
        {
            mesh = mesh,
            transform = transformMatrix
        };

        combines.Add(combineInstance);
    }

    public Mesh Build()
    {
        Mesh newMesh = new Mesh();
        newMesh.CombineMeshes(combines.ToArray());

        return newMesh;
    }

    public void Clear()
    {
        combines.Clear();
    }
}
