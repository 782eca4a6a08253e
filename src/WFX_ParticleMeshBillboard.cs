/*
 * Turns a particle renderer's mesh to face the camera. Awake replaces the renderer's mesh with a
 * copy and keeps its original vertices. Before each render, the original vertices are rotated by
 * the current camera's orientation and then by the inverse of this object's rotation.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// WFX_ Particle mesh billboard.
/// </summary>
[RequireComponent (typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] rvertices;
    void Awake()
    {
        // Editing a copy leaves the original mesh asset unchanged.
        mesh = (Mesh)Object.Instantiate(GetComponent<ParticleSystemRenderer > ().mesh);
        GetComponent<ParticleSystemRenderer > ().mesh = mesh;

        vertices = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
            vertices[i] = mesh.vertices[i];

        rvertices = new Vector3[vertices.Length];

    }

    void OnWillRenderObject()
    {
        if (mesh == null || Camera.current == null)
            return;

        Quaternion rot = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        Quaternion inv = Quaternion.Inverse(transform.rotation);

        for (int i = 0; i < rvertices.Length; i++)
        {
            rvertices[i] = rot * vertices[i];
            // Vertices are in local space, so the inverse cancels the object's own rotation and
            // leaves the world-space result aligned with the camera.
            rvertices[i] = inv * rvertices[i];
        }
        mesh.vertices = rvertices;
    }


}
