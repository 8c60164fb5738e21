/*
 * Mirrors game state on screen. Every frame it copies the manager's counters and the militia pool
 * into text fields, and in OnGUI it sets a bar to the militia share of everyone on the street.
 * Other code calls its methods to show health icons and to toggle the start, death and victory
 * screens, reaching it through the static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Guerilla
{
    public class UIManager : MonoBehaviour
    {
        [SerializeField]
        private Text civiliansOnStreet;

        [SerializeField]
        private Text remainingCivilians;

        [SerializeField]
        private Text agentsOnStreet;


        [SerializeField]
        private Text remainingAgents;

        public Image fullBar;

        public Image health1;

        public Image health2;


        public Image health3;

        private static UIManager instance;


        public GameObject deathScreen;
        public GameObject victoryScreen;
        public GameObject startScreen;
        public static UIManager Instance {
            get
            {
                return instance;
            }

            set
            {
                instance = value;
            }
        }

        void Awake()
        {
            instance = this;
        }

        // Update is called once per frame
        void Update()
        {
            civiliansOnStreet.text = "" + GameManager.Instance.convertedCiviliansCount;

            remainingCivilians.text = "" + GameManager.Instance.remainingCiviliansCount;


            agentsOnStreet.text = "" + GameManager.Instance.militiaOnStreet;
            remainingAgents.text = "" + MilitiaController.Instance.agentsPool;
        }

        private void OnGUI()
        {
            float fillNumber;
            int totalAgents = GameManager.Instance.convertedCiviliansCount + GameManager.Instance.militiaOnStreet;
            // With no one on the street the division would be by zero, so the bar empties instead.
            // Example: 3 militia and 1 converted civilian fill it to 0.75.
            if (totalAgents == 0)
            {
                fillNumber = 0.0f;
            }
            else
            {
                fillNumber = (float)GameManager.Instance.militiaOnStreet / totalAgents;
            }

            fullBar.fillAmount = fillNumber;
        }

        /// <summary>
        /// Shows one icon per point, up to three. Health 2 enables the first two icons, and 0 or
        /// less hides all of them.
        /// </summary>
        public void SetPlayerHealth(int health)
        {
            health1.enabled = health >= 1;
            health2.enabled = health >= 2;
            health3.enabled = health >= 3;
        }

        public void ToggleDeathScreen(bool on)
        {
            deathScreen.SetActive(on);
        }

        public void ToggleVictoryScreen(bool on)
        {
            victoryScreen.SetActive(on);
        }

        public void HideStartScreen()
        {
            startScreen.SetActive(false);
        }
    }
}
