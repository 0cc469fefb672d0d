/*
 * Pressing Tab captures rectT into a texture and shrinks it to a fifth of its width and height.
 * The PNG bytes are saved under Application.dataPath, and testPDF.pdf is built in the same folder
 * with a line of text and the image. Both files are overwritten on each capture.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using UnityEngine;

public class TestScreenShot : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectT;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            TakeSceenShot();
        }
    }
    private void TakeSceenShot()
    {
        StartCoroutine(takeScreenShot());
    }
    public IEnumerator takeScreenShot()
    {
        // Waits until the frame has finished rendering so that the capture holds the complete
        // frame.
        yield return new WaitForEndOfFrame();

        Texture2D texture = rectT.GetTextureOf();
        // Uses integer division, so a 1920 by 1080 capture becomes 384 by 216.
        texture = TextureExtensionsSpace.TextureExtensions.ResizeTo(texture, texture.width / 5, texture.height / 5);
        var bytes = texture.EncodeToPNG();
        File.WriteAllBytes(Application.dataPath + "/cameracapture.jpg", bytes);

        Document doc = new Document();
        PdfWriter.GetInstance(doc, new FileStream(Path.Combine(Application.dataPath, "testPDF.pdf"), FileMode.Create));
        doc.Open();
        doc.Add(new Paragraph("Here is a test of creating a PDF and screenShots"));
        Paragraph paragraph = new Paragraph();
        iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(bytes);
        paragraph.Add(image);

        doc.Add(paragraph);
        doc.Close();
    }
}
