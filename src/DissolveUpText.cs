using UnityEngine;
using System.Collections;
using TMPro;

public class DissolveUpText : MonoBehaviour
{
	private TMP_Text text;

	private bool has_text_changed;

	void Awake()
	{
		text = GetComponent<TMP_Text>();
	}

	void Start()
	{
		Init();
	}

	public void Init()
	{
		Reset();
	}

	public void Reset()
	{
		// Setting the flag and restarting forces the per-character states and buffers to be
		// rebuilt for the current text.
		has_text_changed = true;
		StopCoroutine( "DissolveUp" );
		StartCoroutine( "DissolveUp" );
	}

	class CharState
	{
		public float delay;
		public float delay_remaining;
		public float vel;
	}

	// PROPERTIES ///////////////////////////////////

	void OnEnable()
	{
		// Subscribed while enabled so text edits mark the buffers for a rebuild; the handler
		// filters out other texts.
		TMPro_EventManager.TEXT_CHANGED_EVENT.Add( this.ON_TEXT_CHANGED );
	}

	void OnDisable()
	{
		TMPro_EventManager.TEXT_CHANGED_EVENT.Remove( this.ON_TEXT_CHANGED );
	}
	
	void ON_TEXT_CHANGED( Object obj )
	{
		// Ignore unless the object is us.
		if( obj != this.text )
		{
			return;
		}

		has_text_changed = true;
	}

	IEnumerator DissolveUp()
	{
		// Roughly 30 steps per second; live time is counted as steps times this value, not as
		// measured time.
		float frame_time = 0.0333333351f;
		float fade_time = 0.7f;

		// Forces TextMesh Pro to fill textInfo, which is empty until the mesh is built.
		text.ForceMeshUpdate();		// <-- initialize text.textInfo member

		// Determine how many characters we have.
		TMP_TextInfo textInfo = text.textInfo;
		Vector3[][] copyOfVertices = new Vector3[0][];
		Color32[][] copyOfColors = new Color32[0][];

		CharState[] char_states = new CharState[0];

		int loop_count = 0;
		has_text_changed = true;
		while( true )
		{
			if( has_text_changed )
			{
				// Initialize copy of the vertices for each character mesh.
				if( copyOfVertices.Length < textInfo.meshInfo.Length )
				{
					copyOfVertices = new Vector3[textInfo.meshInfo.Length][];
					copyOfColors = new Color32[textInfo.meshInfo.Length][];
				}

				for( int i = 0; i < textInfo.meshInfo.Length; ++i )
				{
					int length = textInfo.meshInfo[i].vertices.Length;
					copyOfVertices[i] = new Vector3[length];
					copyOfColors[i] = new Color32[length];
				}

				// Create states for character.
				char_states = new CharState[textInfo.characterCount];

				// The thing we want to do for now is assign random velocities to characters and random delays.
				for( int i = 0; i < textInfo.characterCount; ++i )
				{
					char_states[i] = new CharState();
					// Each character holds for 1.25 to 1.35 seconds, then rises at 90 to 120 units
					// per second.
					char_states[i].delay = Random.Range( 1.25f, 1.35f );
					char_states[i].delay_remaining = char_states[i].delay;
					char_states[i].vel = Random.Range( 90f, 120f );
				}

				// The new states' delays count from now.
				loop_count = 0;
				has_text_changed = false;
			}

			int characterCount = textInfo.characterCount;

			// With no characters, the text is polled every 0.25 seconds until some appear.
			if( characterCount == 0 )
			{
				yield return Util.WaitForUnscaledSeconds( 0.25f );
				continue;
			}

			for( int i = 0; i < characterCount; ++i )
			{
				// Ignore invisible characters.
				TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
				if( !charInfo.isVisible )
				{
					continue;
				}

				CharState char_state = char_states[i];		// <-- Getting the state from the character index so that we can disappear it at different times via a random delay.
				// Time since this character's delay ran out; it is negative while the character is
				// still held.
				float live_time = (frame_time * loop_count) - char_state.delay;

				// Get indicies
				int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
				int vertexIndex = textInfo.characterInfo[i].vertexIndex;

				// Get source vertex positions for the character.
				Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;

				if( char_state.delay_remaining >= 0 || live_time < 0 )
				{
					// Copy source vertices to destination.
					copyOfVertices[materialIndex][vertexIndex + 0] = sourceVertices[vertexIndex + 0]; // Top Left
					copyOfVertices[materialIndex][vertexIndex + 1] = sourceVertices[vertexIndex + 1]; // Bottom Left
					copyOfVertices[materialIndex][vertexIndex + 2] = sourceVertices[vertexIndex + 2]; // Bottom Right
					copyOfVertices[materialIndex][vertexIndex + 3] = sourceVertices[vertexIndex + 3]; // Top Right

					// Set colors.
					copyOfColors[materialIndex][vertexIndex + 0] = Color.white;
					copyOfColors[materialIndex][vertexIndex + 1] = Color.white;
					copyOfColors[materialIndex][vertexIndex + 2] = Color.white;
					copyOfColors[materialIndex][vertexIndex + 3] = Color.white;

					char_states[i].delay_remaining -= frame_time;
				}
				else
				{
					// The midpoint of corners 0 and 2 is the glyph centre; moving vertices
					// relative to it keeps the translation about the glyph.
					Vector2 charCenter = (sourceVertices[vertexIndex + 0] + sourceVertices[vertexIndex + 2]) / 2;

					// Need to translate all 4 vertices to the character's vertex.
					Vector3 offset = charCenter;

					Vector3[] destinationVertices = copyOfVertices[materialIndex];

					destinationVertices[vertexIndex + 0] = sourceVertices[vertexIndex + 0] - offset;
					destinationVertices[vertexIndex + 1] = sourceVertices[vertexIndex + 1] - offset;
					destinationVertices[vertexIndex + 2] = sourceVertices[vertexIndex + 2] - offset;
					destinationVertices[vertexIndex + 3] = sourceVertices[vertexIndex + 3] - offset;

					// Moves one frame's worth of distance each step, measured from the source
					// vertices, so the rise does not accumulate.
					Matrix4x4 matrix = Matrix4x4.TRS( new Vector3(0, char_state.vel * frame_time, 0), Quaternion.identity, Vector3.one );

					copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4( copyOfVertices[materialIndex][vertexIndex + 0] );
					copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4( copyOfVertices[materialIndex][vertexIndex + 1] );
					copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4( copyOfVertices[materialIndex][vertexIndex + 2] );
					copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4( copyOfVertices[materialIndex][vertexIndex + 3] );

					// Move vertices back into place.
					copyOfVertices[materialIndex][vertexIndex + 0] += offset;
					copyOfVertices[materialIndex][vertexIndex + 1] += offset;
					copyOfVertices[materialIndex][vertexIndex + 2] += offset;
					copyOfVertices[materialIndex][vertexIndex + 3] += offset;

					// Apply opacity.
					live_time = Mathf.Min( live_time, fade_time );
					// Alpha falls linearly from 255 to 0 over fade_time; e.g. 0.35 s into the fade
					// gives about 128. The clamp keeps the byte from wrapping.
					Color32 alpha = new Color32( 255, 255, 255, (byte)(255 - (live_time / fade_time * 255)) );
					copyOfColors[materialIndex][vertexIndex + 0] = alpha;
					copyOfColors[materialIndex][vertexIndex + 1] = alpha;
					copyOfColors[materialIndex][vertexIndex + 2] = alpha;
					copyOfColors[materialIndex][vertexIndex + 3] = alpha;
				}
			}

			// Update mesh vertex data.
			for( int i = 0; i < textInfo.meshInfo.Length; ++i )
			{
				// Copies replace the mesh arrays, then UpdateVertexData pushes positions and
				// colours without a full text rebuild.
				textInfo.meshInfo[i].vertices = copyOfVertices[i];
				textInfo.meshInfo[i].colors32 = copyOfColors[i];
			}
			text.UpdateVertexData( TMP_VertexDataUpdateFlags.Vertices | TMP_VertexDataUpdateFlags.Colors32 );

			loop_count += 1;
			yield return Util.WaitForUnscaledSeconds( frame_time );
		}
	}
}
