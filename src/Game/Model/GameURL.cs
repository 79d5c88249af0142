/*
 * The PlayStore sheet is read into three lists of game names, store links and poster links, and
 * one listed link is removed. GetRandomGame then picks one index at random and clears the old
 * texture. Next, a coroutine running getTexture downloads the poster for that index into
 * randomTexture. Because getTexture reads randomNumber, GetRandomGame has to be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenroVex.Gdd;
using UnityEngine.Networking;

namespace Game.Model
{
    [CreateAssetMenu(fileName = "GameURLData", menuName = "GameURL", order = 0)]
    public class GameURL : Worksheet
    {
        private int randomNumber;
        public Texture2D randomTexture;
        public string randomGameUrl;
        public string randomGameName;

        /// <summary>
        /// The three lists are parallel, so one index refers to a single game in all of them, and
        /// every removal has to touch all three.
        /// </summary>
        public List<string> gameName = new List<string>();
        public List<string> gameURL = new List<string>();
        public List<string> gameImageURL = new List<string>();
        const string sheetName = "PlayStore";

        protected override void Parse(Dictionary<string, Sheet> sheets)
        {
            gameName.Clear();
            gameURL.Clear();
            gameImageURL.Clear();

            // Each category starts at a row that has a non-empty Game Name, and ParseString reads
            // that first row. A missing PlayStore sheet makes the dictionary indexer throw.
            foreach (Category category in sheets[sheetName].GetCategories("Game Name"))
            {
                gameName.Add(category.ParseString("Game Name"));
                gameURL.Add(category.ParseString("Game URL"));
                gameImageURL.Add(category.ParseString("Poster URL"));
            }

            // Only the first entry whose URL matches this link is removed. If no entry matches,
            // IndexOf returns -1 and the lists are left unchanged.
            int index = gameURL.IndexOf("https://play.google.com/store/apps/details?id=com.zenvono.realcarparking3dgame");

            if (index >= 0)
            {
                gameName.RemoveAt(index);
                gameURL.RemoveAt(index);
                gameImageURL.RemoveAt(index);
            }

        }

        public void GetRandomGame()
        {
            // With integer arguments, Random.Range leaves out the upper bound, so the result lies
            // between 0 and Count minus 1. If there are no games, the list lookups below throw.
            randomNumber = UnityEngine.Random.Range(0, gameURL.Count);

            if(randomNumber == gameURL.Count)
            {
                randomNumber = UnityEngine.Random.Range(0, gameURL.Count - 1);
            }

            randomGameUrl = gameURL[randomNumber];
            randomGameName = gameName[randomNumber];
            // The texture is cleared so that callers see null until getTexture has downloaded the
            // new poster.
            randomTexture = null;
        }

        public IEnumerator getTexture()
        {
            // The using block disposes of the request after the download finishes, whether it
            // succeeds or fails.
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(gameImageURL[randomNumber]))
            {
                yield return www.SendWebRequest();

                // If the download fails, a warning is logged and randomTexture stays null from
                // GetRandomGame.
                if (string.IsNullOrEmpty(www.error))
                {
                    randomTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                }
                else
                {
                    Debug.LogWarning("error:" + www.error);
                }
            }
            yield return null;
        }
    }
}
