/*
 * Makes each visible character of a TextMeshPro text bob on a sine wave by rewriting the mesh
 * vertices from a coroutine about 30 times a second. A text-change event raises a flag, and the
 * coroutine then recaptures the vertex arrays before its next pass.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class WavyText : MonoBehaviour {
    public float amp = 4;
    public float freq = .9f;
    TMP_Text text;
    bool has_text_changed;

    void Awake() {
        text = GetComponent<TMP_Text>();
    }

    void Start() {
        Init();
    }

    public void Init() {
        Reset();
    }

    public void Reset() {
        has_text_changed = true;
        // StopCoroutine with a string only stops coroutines started with a string, which is why
        // DoWave is also started by name; this keeps Reset from running two waves at once.
        StopCoroutine("DoWave");
        StartCoroutine("DoWave");
    }

    void OnEnable() {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
    }

    void OnDisable() {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
    }

    void ON_TEXT_CHANGED(UnityEngine.Object obj) {
        // The event fires for every TextMeshPro object, so only changes to this component's own
        // text set the flag.
        if (obj == text) {
            has_text_changed = true;
        }
    }

    IEnumerator DoWave() {
        var frame_time = 0.033333333f; // approx. 30 fps
        text.ForceMeshUpdate();
        var textInfo = text.textInfo;
        
        Vector3[][] copyOfVertices = new Vector3[0][];
        Vector3[][] ogVertices = new Vector3[0][];
        var loop_count = 0;
        has_text_changed = true;
        while (true) {
            if (has_text_changed) {
                if (copyOfVertices.Length < textInfo.meshInfo.Length) {
                    copyOfVertices = new Vector3[textInfo.meshInfo.Length][];
                    ogVertices = new Vector3[textInfo.meshInfo.Length][];
                }

                for (int i = 0; i < textInfo.meshInfo.Length; i++) {
                    int length = textInfo.meshInfo[i].vertices.Length;
                    copyOfVertices[i] = new Vector3[length];
                    // Each pass computes positions from these captured arrays into the separate
                    // copies, so offsets are not applied on top of the previous pass's offsets.
                    ogVertices[i] = textInfo.meshInfo[i].vertices;
                }
                has_text_changed = false;
            }

            int characterCount = textInfo.characterCount;
            if (characterCount == 0) {
                yield return Util.WaitForUnscaledSeconds(.25f);
                continue;
            }

            var angf = freq * 2f * Mathf.PI;
            // Character i is phase-shifted by i / characterCount of a period, so the whole string
            // spans one wave cycle. With freq .9 and 10 characters, character 5 is shifted half a
            // period, about .56 s, and moves opposite to character 0.
            var period = 1 / freq;
            for (int i = 0; i < characterCount; i++) {
                var charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible) { continue; }
                
                // Get the index of the first vertex of this character.
                int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
                int vertexIndex = textInfo.characterInfo[i].vertexIndex;
                Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(0, amp * Mathf.Sin(angf * (Time.time + (i + 0f) / characterCount * period)), 0), Quaternion.identity, Vector3.one);

                // Apply the new vertex positions.
                copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(ogVertices[materialIndex][vertexIndex + 0]);
                copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(ogVertices[materialIndex][vertexIndex + 1]);
                copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(ogVertices[materialIndex][vertexIndex + 2]);
                copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(ogVertices[materialIndex][vertexIndex + 3]);
            }
            for (int i = 0; i < textInfo.meshInfo.Length; i++) {
                textInfo.meshInfo[i].vertices = copyOfVertices[i];
            }
            
            text.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);

            loop_count++;
            yield return Util.WaitForUnscaledSeconds(frame_time);
        }
    }
}
