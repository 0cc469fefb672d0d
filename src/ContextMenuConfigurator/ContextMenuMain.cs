/*
 * Root of the configurator context menus: it shows either the headband or the tagger submenu along
 * with the closer button, and Hide closes all three. Start wires the closer click and both
 * submenus' hideAction to Hide before hiding everything, so finishing any submenu action closes
 * the whole menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContextMenuConfigurator
{
    public class ContextMenuMain : MonoBehaviour
    {
        [SerializeField]
        ContextMenuHeadband contextMenuHeadband;

        [SerializeField]
        ContextMenuTagger contextMenuTagger;

        [SerializeField]
        Button contextCloser;

        void Start()
        {
            AddListeners();
            Hide();
        }

        public void Hide()
        {
            contextMenuHeadband.Hide();
            contextMenuTagger.Hide();
            contextCloser.gameObject.SetActive(false);
        }

        public void Show(HeadBand band)
        {
            contextCloser.gameObject.SetActive(true);
            contextMenuHeadband.Show(band);
        }

        public void Show(Tagger tag)
        {
            contextCloser.gameObject.SetActive(true);
            contextMenuTagger.Show(tag);
        }

        private void AddListeners()
        {
            contextCloser.onClick.AddListener(delegate
            {
                Hide();
            });

            contextMenuHeadband.hideAction += Hide;
            contextMenuTagger.hideAction += Hide;
        }
    }
}
