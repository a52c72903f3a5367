/*
 * Runs the start-up scene. It loads the Common scene additively, builds the splash model from an
 * Lxfml resource, and after a short wait opens either the onboarding scene or the Choose scene.
 * Reading the splash file also sets the build category and sprite in LXFMLData through
 * LxfmlReader.
 */
namespace LEGO {
    using System.Xml;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.SceneManagement;

	using UnityEngine.Audio;
	using System;

	public class Splash : MonoBehaviour
    {
        private AnimManager mngr;
        public bool skipSplash = false;
        public bool goToTutorial = false;

		private void Awake()
		{
            SceneManager.LoadScene("Common", LoadSceneMode.Additive);
        }


		void Start () {
            Lxfml lxfml = new Lxfml();

            var xmlDocument = new XmlDocument();
            // With no resolver, the parser fetches no external entities or DTDs.
            xmlDocument.XmlResolver = null;
            TextAsset splashFile = (TextAsset)Resources.Load("splash", typeof(TextAsset));
            xmlDocument.LoadXml(splashFile.text);
            
            if (LxfmlReader.ReadLxfml(xmlDocument, ref lxfml))
            {
                GameObject bricksParent = new GameObject("Splash");
                var bricks = ModelCreator.Instance.InstantiateLxfml(lxfml, bricksParent);
                
                // InstantiateLxfml always returns a list, so this branch runs whenever reading
                // succeeds.
                if (bricks != null)
                {
                    StartCoroutine(LoadNextScene());
                }
                else
                {
                    Debug.LogWarning("No bricks loaded");
                }

                if (skipSplash)
                    return;
            }
        }
        public void loadNextScene()
        {
            SceneManager.LoadScene("Choose");
            print("=================");
        }

        void Update()
		{
            if (mngr != null && !mngr.playing)
			{
                if( GameObject.Find( "Alert(Clone)" ) == null )
                {
                    StartCoroutine(LoadNextScene());
                }
            }

			// In Unity the Android back button reports as Escape, so pressing back quits the app.
			if(Input.GetKeyUp(KeyCode.Escape) )
			{
				Application.Quit();
			}
        }

        IEnumerator LoadNextScene()
        {
            yield return new WaitForSeconds(1.5f);

            AnalyticWrapper.StartSession();

            // GetInt returns 0 for a missing key, so a first launch always goes to onboarding.
            if (goToTutorial || PlayerPrefs.GetInt("hasCompletedOnboarding") == 0 )
            {
                SceneManager.LoadScene("OnboardingDuck");
            }
            else
            {
                SceneManager.LoadScene("Choose");
                print("=================");
            }
        }

        /// <summary>
        /// Orders bricks by the bottom of their axis-aligned bounds, lowest first.
        /// </summary>
        public class BrickCompare : IComparer<GameObject>
        {
            public int Compare(GameObject brick1, GameObject brick2)
            {
                Bounds brick1Bounds = GeneralUtilities.GetAABounds(brick1);
                Bounds brick2Bounds = GeneralUtilities.GetAABounds(brick2);

                return brick1Bounds.min.y.CompareTo(brick2Bounds.min.y);
            }
        }
    }
}
