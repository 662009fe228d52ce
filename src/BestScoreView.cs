/*
 * Shows the best score: a ScoreViewUpdated value replaces the text only when it beats the stored
 * best. A Refresh value, registered under this object's name, overwrites both text and best even
 * when it is lower.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreView : MonoBehaviour
{
  int bestScore;

  // Use this for initialization
  void Start()
  {
    EventController.Instance.Add(GameEventType.ScoreViewUpdated, OnScoreViewUpdated);
    EventController.Instance.Add(GameEventType.Refresh, name, OnRefresh);
  }

  // Update is called once per frame
  void Update()
  {

  }

  public void OnScoreViewUpdated(object ob)
  {
    int currentScore = (int)ob;
    if (currentScore > bestScore)
    {
      GetComponent<Text>().text = currentScore.ToString();
      bestScore = currentScore;
    }
  }

  public void OnRefresh(object ob)
  {
    int bestScore = (int)ob;
    GetComponent<Text>().text = bestScore.ToString();
    this.bestScore = bestScore;
  }
}
