/*
 * Starts only the notification manager and checks its limit of four, its handling of a repeated
 * text and its hide button.
 */
using UnityEngine;
using Xunit;

public class NotificationTests
{
    [Fact]
    public void NotificationsShowAtMostFourDropDuplicatesAndHideOnClick()
    {
        Scene.Start(typeof(NotificationManager));
        Transform container = HostConsole.Find("NotificationManager/container").transform;

        for (int i = 0; i < 6; i++)
        {
            NotificationManager.CreateNotification(NotificationsUI.NotificationType.message, "Label", "text " + i);
        }
        NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Other", "text 5");
        EngineLoop.Run(1.2f);

        Assert.Equal(4, container.childCount);
        // Six messages leave four, so the two oldest are gone and the first child reads text 2;
        // the error repeating text 5 adds no fifth.
        Assert.Equal("text 2", container.GetChild(0).GetComponent<NotificationsUI>().currentText);

        HostConsole.Execute("click NotificationManager/hideNotification");
        Assert.Equal(0f, HostConsole.Find("NotificationManager/containerCanvas").GetComponent<CanvasGroup>().alpha);
    }
}
