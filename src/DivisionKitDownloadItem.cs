/*
 * Holds one pending download: its type, its URL and, depending on which constructor built it,
 * either a team or a division definition. Whichever definition that constructor does not take is
 * left null.
 */
using UnityEngine;

public class DivisionKitDownloadItem
{
    public PanelDownload.DownloadType type;
    public TeamDefinition teamDefinition;
    public DivisionDefinition divisionDefinition;
    public string URL;

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_)
    {
        type = type_;
        URL = URL_;
    }

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, TeamDefinition teamDefinition_)
    {
        type = type_;
        URL = URL_;
        teamDefinition = teamDefinition_;
    }

    public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, DivisionDefinition divisionDefinition_)
    {
        type = type_;
        URL = URL_;
        divisionDefinition = divisionDefinition_;
    }
}
