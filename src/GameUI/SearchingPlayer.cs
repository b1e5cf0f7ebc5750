using TMPro;
using UnityEngine;

namespace GameUI
{
    /// <summary>
    /// A slot of the search screen: empty while searching, then a runner's name and figure.
    /// </summary>
    public class SearchingPlayer : MonoBehaviour
    {
        public TextMeshProUGUI nameText;
        public GameObject figure;

        public void ResetPlayer()
        {
            nameText.text = "";
            figure.SetActive(false);
        }

        public void SetPlayer(string playerName)
        {
            nameText.text = playerName;
            figure.SetActive(true);
        }
    }
}
