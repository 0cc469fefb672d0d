/*
 * Context menu for one tagger, placed 5 pixels below the cursor by Show. UpdateTagger acts on the
 * clicked tagger. Indicate ignores the clicked tagger and indicates the bands attached to all
 * selected taggers, then closes through hideAction, which ContextMenuMain routes to its Hide.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using Parameters;

namespace ContextMenuConfigurator
{
    public class ContextMenuTagger : MonoBehaviour
    {
        [SerializeField]
        GameObject contextMenuContainer;

        Tagger currentTagger;

        public Action hideAction;

        public void Hide()
        {
            currentTagger = null;
            contextMenuContainer.SetActive(false);
        }

        private void HideContextMenu()
        {
            hideAction?.Invoke();
        }

        public void Show(Tagger tag)
        {
            currentTagger = tag;
            contextMenuContainer.SetActive(true);
            contextMenuContainer.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x, Input.mousePosition.y - 5, 0);
        }

        public void UpdateTagger()
        {
            // With no tagger the menu just closes. With one, the update is started but the menu
            // stays open.
            if (currentTagger == null)
            {
                HideContextMenu();
                return;
            }

            TaggerHandler.instance.UpdateTagger(currentTagger, currentTagger.currentBand, null);
        }

        public void Indicate()
        {
            List<HeadBand> bands = new List<HeadBand>();
            foreach (var tagger in TaggerConfiguration.instance.selectedTaggers)
            {
                // Selected taggers with no attached band are skipped, so the list passed on may be
                // empty.
                if (tagger.currentBand != null)
                {
                    bands.Add(tagger.currentBand);
                }
            }

            HeadbandHandler.instance.Indicate(bands);
            HideContextMenu();
        }
    }
}
