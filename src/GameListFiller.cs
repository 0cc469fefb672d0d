/*
 * Each AddContent call instantiates the row prefab under parrentObject and passes the game's
 * number, name and date to its GameListContentPiece component. Rows appear in call order, and the
 * prefab must carry that component.
 */
using UnityEngine;

public class GameListFiller : MonoBehaviour
{
    [SerializeField] GameObject contentPiecePrefab;
    [SerializeField] Transform parrentObject;
    int i = 2;
    public void AddContent(int gameNumber, string gameName, string gameDate)
    {
        GameObject SpawnedContentPiece = Instantiate(contentPiecePrefab, parrentObject);
        SpawnedContentPiece.GetComponent<GameListContentPiece>().ChangeText(gameNumber, gameName, gameDate);
    }
}
