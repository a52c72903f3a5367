/*
 * Plays the build-up animation of a model. Setup attaches an AnimBrick to each brick, staggers
 * their start times and raises their start positions, and Update advances a shared clock that
 * SetTime pushes to every brick. Setup can also recolor bricks, either shifting each to the next
 * distinct material of the model or giving each a random ID from a list. FinishUpRush reschedules
 * the unfinished bricks to land quickly and arms a one-shot callback, which Update fires when the
 * clock reaches totalTime. Setup appends to the brick list, so Clear comes first when replacing a
 * model.
 */
namespace LEGO {
	using System.Collections;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using UnityEngine.Audio;

	public class AnimManager : MonoBehaviour {
		
		public PlaybackColorMode playbackColorMode = PlaybackColorMode.Shifted;
		/// <summary>
		/// Gap between the start times of consecutive bricks, in seconds.
		/// </summary>
		public float sequenceDelay = 0.015f;
		public float brickLerpDuration = 0.15f;
		/// <summary>
		/// Distance each brick starts from its end position, measured along its own up axis.
		/// </summary>
		public float startOffset = 10f;

		[SerializeField]
		private int[] obfuscatedColorIDs = new int[] { 1, 21, 23, 24, 28, 194 };

		public float currentTime;
		public float totalTime;
		public bool playing;

		public GameObject audioPrefab;
		public List<AudioClip> clickSounds;

		[SerializeField]
		private List<Material> modelMaterials;
		[SerializeField]
		private AudioMixerGroup sfxGroup;

		private List<AnimBrick> animBricks;

		private bool feedback;
		private Action rushFeedback;
		private bool finished;

		public bool Finish
		{
			get { return finished; }
		}

		private void Awake() {
			animBricks = new List<AnimBrick>();
			feedback = false;
            finished = false;
			modelMaterials = new List<Material>();
            LocalizationText.InitText();
		}

        void Update()
        {

            if (playing)
            {
                // Clamping keeps currentTime from passing totalTime, so the equality check below
                // can become true.
                currentTime = Mathf.Clamp(currentTime + Time.deltaTime, 0f, totalTime);
                SetTime(currentTime);
            }

            // The finished latch fires rushFeedback once. feedback is set only by the rush path
            // and cleared by Setup, so a normal end never calls back.
            if (Mathf.Approximately(currentTime, totalTime) && !finished)
            {
                playing = false;
                finished = true;
                if (feedback && rushFeedback != null)
                {
                    rushFeedback();
                }
            }
        }

        public void SetTime(float globalTime)
        {
            foreach (var brickAnim in animBricks)
            {
                brickAnim.SetTime(globalTime);
            }
        }

        public void GoToEnd()
        {
            // The next Update then sees currentTime equal to totalTime and sets the finished
            // latch.
            currentTime = totalTime;
            SetTime(totalTime);
            playing = false;
        }

        public void Clear() {
            // This drops only the references; the AnimBrick components stay on their bricks.
            animBricks.Clear();
        }

        public void Setup(List<GameObject>   bricks) {
			float accumTime = 0;
            finished = false;
            feedback = false;

			modelMaterials.Clear();
            
			foreach ( var brick in bricks) {
				var brickAnim = brick.AddComponent<AnimBrick>();
				animBricks.Add(brickAnim);

				switch(playbackColorMode) {
					case PlaybackColorMode.Shifted:
						var mat = brick.GetComponentInChildren<Renderer>().sharedMaterial;
						if(IndexOfColor(modelMaterials, mat) == -1) {
							modelMaterials.Add(mat);
						}
					break;
					case PlaybackColorMode.Obfuscated:
						if(obfuscatedColorIDs != null && obfuscatedColorIDs.Length > 0) {
							int colorId = obfuscatedColorIDs[UnityEngine.Random.Range(0, obfuscatedColorIDs.Length)];
							MaterialToggler.ToggleMateralForGameObject(brick, colorId);
						}
					break;
				}

				brickAnim.duration = brickLerpDuration;
				brickAnim.startPosition = brickAnim.endPosition + brickAnim.transform.up * startOffset;
				// With the default sequenceDelay, start times run 0, 0.015, 0.03 and so on, so
				// bricks fall in list order.
				brickAnim.startTime = accumTime;

				accumTime += sequenceDelay;

                // This is overwritten for each brick, so totalTime ends as the EndTime of the last
                // brick in the list.
                totalTime = brickAnim.EndTime;

                // Each brick gets its own audio object with a randomly picked clip, so clickSounds
                // must not be empty.
                GameObject clickObject = GameObject.Instantiate(audioPrefab);
                AudioSource source = clickObject.GetComponent<AudioSource>();

                source.outputAudioMixerGroup = sfxGroup;
                source.clip = clickSounds[UnityEngine.Random.Range(0, clickSounds.Count)];
				brickAnim.clickSound = source;
			}

			// With a single distinct material there is nothing to shift to, so colors stay as they
			// are.
			if(playbackColorMode == PlaybackColorMode.Shifted && modelMaterials.Count > 1) {
				foreach (var brick in bricks) {
					var mat = brick.GetComponentInChildren<Renderer>().sharedMaterial;

					int index = IndexOfColor(modelMaterials, mat);

					// Cyclic shift: with materials [A, B, C], A bricks become B, B bricks become
					// C, and C wraps to A.
					int nextIndex = (index + 1) % modelMaterials.Count;
					var nextMat = modelMaterials[nextIndex];

					MaterialToggler.ToggleMateralForGameObject(brick, nextMat);
				}
			}
		}

		public void FinishUpRush(Action callback) {
			float accumTime = currentTime;

			foreach( var brickAnim in animBricks ) {
				// Bricks already past their EndTime keep their schedule; the rest are restaged
				// from now.
				if (brickAnim.EndTime > currentTime)
				{
					if (brickAnim.startTime <= currentTime)
					{
						// A brick already moving continues from where it is instead of jumping
						// back to its start.
						brickAnim.startPosition = brickAnim.transform.position;
					}
					brickAnim.duration = 0.3f;
					// With currentTime 2.0 and three unfinished bricks, the new starts are 2.0,
					// 2.15 and 2.3.
					brickAnim.startTime = accumTime;

					accumTime += 0.15f;

                    // If no brick is unfinished, totalTime stays as it was.
                    totalTime = brickAnim.EndTime;
				}
			}

			playing = true;

			rushFeedback = callback;

			if (playbackColorMode != PlaybackColorMode.Shifted)
			{
				// In this mode feedback is armed only after the coroutine ends, so the callback
				// waits for the color pass even if the bricks land first.
				this.StartCoroutine(RevealRealColors());
			}
			else
			{
				feedback = true;
                // Clearing finished re-arms the latch in Update, so the callback fires once the
                // clock reaches the new totalTime.
                finished = false;
            }

        }

		private IEnumerator RevealRealColors()
		{
			foreach (var brick in animBricks)
			{
				MaterialToggler.ToggleMateralForGameObject(brick.gameObject, null);
				yield return new WaitForSeconds(0.05f);
			}

			yield return new WaitForSeconds(1f);

			// Resetting finished here lets Update fire the callback on its next frame, even if the
			// animation already ended during the color pass.
			feedback = true;
            finished = false;

        }

		/// <summary>
		/// Returns the index of the last material with the same name and color, or -1 when mat is
		/// null or nothing matches. Setup adds only unmatched materials, so at most one entry can
		/// match.
		/// </summary>
		private int IndexOfColor(List<Material> searchList, Material mat)
		{
			if( mat == null ) {
				Debug.LogWarning("Mat is null");
				return -1;
			}
			var name = mat.name;
			var searchColor = mat.color;
			int result = -1;

			for( int i = 0; i < searchList.Count; i++ ) {
				
				var searchName = searchList[i].name;
				if(searchName == name) {
					var color = searchList[i].color;
					if (color.Equals(searchColor))
					{
						result = i;
					}
				}
				
			}

			return result;
		}
	}
}
