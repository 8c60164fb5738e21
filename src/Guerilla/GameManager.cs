/*
 * Runs the match. At startup it loads the level's scenes additively and freezes time until the
 * first Fire1 press, then after one frame totals the population of every Building-tagged object.
 * Other components report conversions, militia spawns and deaths here, and those counters decide
 * victory or defeat. Either outcome shows a UI screen and sets gameEnded, so the next Fire1 press
 * reloads the develop scene. The counters are public fields that the UI reads every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Guerilla
{
    public class GameManager : MonoBehaviour
    {

        private static GameManager instance;

        [SerializeField]
        private VanController playerLogic;


        /// <summary>
        /// Sum of GetTotalPopulation over all buildings, filled in Start. The remaining count
        /// starts equal to it.
        /// </summary>
        public int totalCiviliansCount;

        public int convertedCiviliansCount;
        public int remainingCiviliansCount;


        public int militiaOnStreet;

        public float civilianVictoryRatio = 0.8f;

        public bool gameEnded;

        private bool waitForUserInput;
        
        public static GameManager Instance
        {
            get
            {
                return instance;
            }

            set
            {
                instance = value;
            }
        }

        private void Awake()
        {
            instance = this;

            // Loading all of the scenes

            SceneManager.LoadScene("Assets/Scenes/ToLoad/Level.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/VFX.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/Logic.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/StaticMeshes.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/Militia.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/Player.unity", LoadSceneMode.Additive);
            SceneManager.LoadScene("Assets/Scenes/ToLoad/UI.unity", LoadSceneMode.Additive);

            // pausing the game
            Time.timeScale = 0;
            // Update still runs while timeScale is 0, so the Fire1 check there can unpause the
            // game.
            waitForUserInput = true;
        }

        // Start is called before the first frame update
        IEnumerator Start()
        {
            // The scenes loaded in Awake appear in the next frame, where the van is found and the
            // buildings' Start sets their population, so wait for it.
            yield return null;
            playerLogic = FindObjectOfType<VanController>();
            SaveTotalCiviliansCount();

            remainingCiviliansCount = totalCiviliansCount;
        }

        // Update is called once per frame
        void Update()
        {
            // GetButtonDown is true only on the frame of a press, so a press still held when the
            // game ends neither restarts it nor leaves the next start screen.
            if (waitForUserInput && Input.GetButtonDown("Fire1"))
            {
                waitForUserInput = false;
                Time.timeScale = 1;
                UIManager.Instance.HideStartScreen();
            }
            else if (gameEnded && Input.GetButtonDown("Fire1"))
            {
                RestartGame();
            }
        }

        public Vector3 GetPlayerLastPosition()
        {
            return playerLogic.transform.position;
        }

        public void SaveTotalCiviliansCount()
        {
            // Every Building-tagged object must carry a CrowdSpawning component, and the loop adds
            // to whatever total is already stored.
            GameObject[] buildings = GameObject.FindGameObjectsWithTag("Building");

            foreach(GameObject building in buildings)
            {
                CrowdSpawning crowdSpawning = building.GetComponent<CrowdSpawning>();
                totalCiviliansCount += crowdSpawning.GetTotalPopulation();
            }
        }

        public void IncreaseConvertedCiviliansCount()
        {
            convertedCiviliansCount++;
            remainingCiviliansCount--;

            // Example: a total of 100 and a ratio of 0.8 give a threshold of 80, so the twentieth
            // conversion wins.
            if(remainingCiviliansCount <= totalCiviliansCount * civilianVictoryRatio)
            {
                WinGame();
            }
        }

        /// <summary>
        /// Routes a death by tag. A Civilian lowers the converted count. A Militia lowers the
        /// street count and wins once none are on the street and the spawner's pool is empty. The
        /// Van loses the game. Other tags change nothing.
        /// </summary>
        public void UpdateOnCharacterKilled(GameObject obj)
        {
            if (obj.tag == "Civilian")
            {
                convertedCiviliansCount--;
            }
            else if (obj.tag == "Militia")
            {
                militiaOnStreet--;

                if (militiaOnStreet == 0 && MilitiaController.Instance.agentsPool == 0)
                {
                    WinGame();
                }
            }
            else if (obj.tag == "Van")
            {
                LoseGame();
            }
        }

        public bool IsPlayerBroadcasting()
        {
            return playerLogic.isBroadcasting;
        }

        public void MilitiaSpawned()
        {
            militiaOnStreet++;

        }

        public void WinGame()
        {
            UIManager.Instance.ToggleVictoryScreen(true);
            // Time is slowed to one hundredth rather than stopped, while LoseGame leaves time
            // running. In both cases gameEnded lets Fire1 restart.
            Time.timeScale = 0.01f;
            gameEnded = true;
        }

        public void LoseGame()
        {
            UIManager.Instance.ToggleDeathScreen(true);
            gameEnded = true;
        }

        private void RestartGame()
        {
            // Single mode replaces all open scenes, including the ones loaded additively in Awake.
            SceneManager.LoadScene("Assets/Scenes/Develop.unity", LoadSceneMode.Single);
        }
    }
}
