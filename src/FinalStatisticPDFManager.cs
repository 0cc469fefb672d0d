/*
 * Turns the final statistic screens into a PDF. The screenshot manager captures one texture per
 * menu page. A coroutine then encodes the background and each capture to PNG bytes, one frame
 * apart, on the main thread. A worker thread receives only those byte arrays and lays them out
 * with iTextSharp, one A4 page per capture. The loading object is shown while this runs, and a
 * polling coroutine hides it once the thread sets the shared completion flag.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;
using TextureExtensionsSpace;
using UnityEngine;
using UnityEngine.UI;

public class FinalStatisticPDFManager : MonoBehaviour
{
    #region Variables
    [SerializeField] private Texture2D pdfBackgroundImage;
    [SerializeField] GameObject loadingGO;
    [SerializeField] FinalStatisticSceenshotManager sceenshotManager;

    #endregion

    void Start() { }

    public void SaveFinalStatistic()
    {
        // Starts the capture; OnTextureCallback receives the list of page textures when the
        // capture routine finishes.
        sceenshotManager.StartScreenshots(OnTextureCallback);
    }

    private void OnTextureCallback(List<Texture2D> textures)
    {
        try
        {
            loadingGO.SetActive(true);
            StartCoroutine(Convert(textures));
        }
        catch (Exception e)
        {
            Debug.LogError("FinalStatisticPDFManager error : " + e.Message);
            loadingGO.SetActive(false);
        }
    }
    private IEnumerator Convert(List<Texture2D> textures)
    {
        Debug.Log("Start save PDF");
        // EncodeToPNG is called on the texture that DeCompress returns, not on the serialized
        // background asset itself.
        var tempBackground = TextureExtensions.DeCompress(pdfBackgroundImage);
        var backgroundToByte = tempBackground.EncodeToPNG();

        yield return new WaitForEndOfFrame();

        var texturesToByte = new List<byte[]>();
        foreach (var texture in textures)
        {
            // Waiting for the end of a frame before each encode spreads the PNG encoding over
            // several frames, one capture per frame.
            yield return new WaitForEndOfFrame();

            var addTemp = texture.EncodeToPNG();
            texturesToByte.Add(addTemp);
        }
        StartSavePDF(texturesToByte, backgroundToByte);
        

    }

    private void StartSavePDF(List<byte[]> texturesByte, byte[] backgroundArrayBytes)
    {
        bool complete = false;
        // The file name and path are built inside the thread, so the timestamp is taken when the
        // thread runs; the complete flag is the only signal back to the main thread.
        Thread myNewThread = new Thread(delegate ()
        {
            // Colons and slashes are replaced because they are not allowed in file names.
            string name = DateTime.Now.ToString("G").Replace(':', '-').Replace('/', '-') + ".pdf";
            string fullPath = Path.Combine(Directory.GetParent(Saver.Saver.ApplicationDataPath).FullName, "Games_PDF", name);

            CreateNewThread(texturesByte, backgroundArrayBytes, fullPath);
            Debug.Log("End save PDF");
            // CreateNewThread catches its own exceptions, so this flag is set and the loading
            // object is hidden even when writing the PDF fails.
            complete = true;

        });
        // The coroutine polls the flag every 0.1 s and hides the loading object from the main
        // thread, where Unity objects are handled.
        StartCoroutine(WaitForcomlete());
        myNewThread.Start();

        IEnumerator WaitForcomlete()
        {
            while (!complete)
            {
                yield return new WaitForSeconds(0.1f);
            }
            Debug.Log("End save PDF Coroutine");
            loadingGO.SetActive(false);
        }
    }

    private void CreateNewThread(List<byte[]> textures, byte[] backgroundArrayBytes, string gamePath)
    {
        try
        {
            // Create background Image
            iTextSharp.text.Image background = iTextSharp.text.Image.GetInstance(backgroundArrayBytes);
            // The background is scaled to fit A4 and anchored at the bottom-left corner;
            // UNDERLYING makes it draw beneath the screenshot added to the same page.
            background.ScaleToFit(PageSize.A4.Width, PageSize.A4.Height);
            background.Alignment = iTextSharp.text.Image.UNDERLYING;
            background.SetAbsolutePosition(0, 0);

            // Check if directory exists
            string directoryGames = Directory.GetParent(gamePath).FullName;

            if (!Directory.Exists(directoryGames))
            {
                Directory.CreateDirectory(directoryGames);
            }


            Document doc = new Document();
            Stream docStream = new FileStream(gamePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

            PdfWriter.GetInstance(doc, docStream);
            doc.Open();

            // Each capture becomes one page: the background, then the screenshot, then NewPage.
            foreach (var texture in textures)
            {
                doc.Add(background); // Add Background image

                iTextSharp.text.Image itextscreenshot = iTextSharp.text.Image.GetInstance(texture);

                // The screenshot is stretched to the full A4 width, and its height comes from
                // GetHeightByWidth for that width.
                int screenshotWidth = (int)PageSize.A4.Width;
                itextscreenshot.ScaleAbsolute(screenshotWidth,
                                              TextureExtensions.GetHeightByWidth((int)itextscreenshot.Width,
                                                                                 (int)itextscreenshot.Height,
                                                                                 screenshotWidth));

                // Because the width equals the page width, the x offset is 0; a scaled height of
                // 421 points on the 842-point A4 page gives y = (842 - 421) / 2 = 210.5.
                itextscreenshot.SetAbsolutePosition((PageSize.A4.Width - itextscreenshot.ScaledWidth) / 2,
                                                    (PageSize.A4.Height - itextscreenshot.ScaledHeight) / 2);

                doc.Add(itextscreenshot);
                doc.NewPage();
            }
            doc.Close();
        }
        catch(Exception e)
        {
            Debug.Log("CreateNewThread Finalstatistic PDF Error: " + e.Message);
        }  
    }
}
