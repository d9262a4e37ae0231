/*
 * Builds a filled disc mesh of radius 0.5 as a fan of triangles around the centre and assigns it
 * to this object's MeshFilter. Start uses 360 segments.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CircleMesh : MonoBehaviour {
  // Use this for initialization
  void Start () {
    GetComponent<MeshFilter>().mesh = MakeCircle(360);
  }

  public Mesh MakeCircle(int numOfPoints) {

    // Each ring vertex is the previous one rotated by this angle about z. For example, 4 points
    // give 90° steps, 6 vertices and 4 triangles.
    float degs_per_point = 360f / numOfPoints;
    var vertices = new List<Vector3>();
    var triangles = new List<int>();

    Quaternion rot = Quaternion.Euler(0f,0f,degs_per_point);
    vertices.Add(new Vector3(0, 0, 0));                   // center
    // The ring starts straight up from the centre.
    vertices.Add(new Vector3(0, 0.5f, 0));                  // first point
    vertices.Add(rot * vertices[1]);                   // second point
    triangles.Add(0);
    triangles.Add(1);
    triangles.Add(2);
    // Each pass adds one triangle from the centre, the last ring vertex and the vertex about to be
    // added. After numOfPoints rotations the final vertex returns to the top, closing the disc
    // with a duplicate of the first ring vertex.
    for (int i = 0; i < numOfPoints - 1; i++) {             // repeat using rotation
      triangles.Add(0);
      triangles.Add(vertices.Count - 1);
      triangles.Add(vertices.Count);
      vertices.Add(rot*vertices[vertices.Count - 1]);
    }
    return new Mesh{vertices=vertices.ToArray(), triangles=triangles.ToArray()};
  }

  // Update is called once per frame
  void Update () {
  }
}
