/*
 * Rebuilds a player's achievement row: it clears the container, then instantiates the matching
 * prefab for each achievement type, skipping types that have no entry.
 */
using UnityEngine;

public class FinalPlayerCardAchivements : MonoBehaviour
{
    [SerializeField] Transform container;

    [SerializeField] Achivements achivements; 

    public void Fill(Player player)
    {
        ClearContainer();

        for (int i = 0; i < player.advancedStatistic.achieves.Count; i++)
        {
            AddAchive(player.advancedStatistic.achieves[i]);
        }
    }

    void AddAchive(AchiveType type)
    {
        AchivementUI achive = achivements.GetAchive(type);
        if (achive == null)
        {
            return;
        }
        AchivementUI instance = Instantiate(achive, container);
        // Each new entry is moved to the front, so the row shows the achievements in reverse of
        // the list order.
        instance.transform.SetSiblingIndex(0);
    }

    void ClearContainer()
    {
        container.DestroyAllChildren();
    }
}
