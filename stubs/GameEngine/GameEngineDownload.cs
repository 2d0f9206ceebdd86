// Stand-in for the maker's framework: downloads. It reads the typed address, a file path or an http
// address, and answers in the next frame (which waits for it, as frames run faster than real time);
// a failure, or an image download of bytes that are no image, gives null.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public class GameEngineDownload : GameEngineSingleton<GameEngineDownload>
{
    static readonly HttpClient http = new HttpClient();

    public void Download(string url, Action<byte[], string> onDone)
    {
        StartCoroutine(Fetch(url, bytes => onDone(bytes, bytes == null ? null : Encoding.UTF8.GetString(bytes))));
    }

    public void DownloadImage(string url, Action<Texture2D> onDone, bool noCache)
    {
        var texture = new Texture2D(1, 1);
        StartCoroutine(Fetch(url, bytes => onDone(bytes != null && texture.LoadImage(bytes) ? texture : null)));
    }

    IEnumerator Fetch(string url, Action<byte[]> onDone)
    {
        Task<byte[]> task = Task.Run(() => url.StartsWith("http://") || url.StartsWith("https://")
            ? http.GetByteArrayAsync(url)
            : File.ReadAllBytesAsync(url.StartsWith("file://") ? new Uri(url).LocalPath : url));
        yield return null;
        Task.WaitAny(task);
        onDone(task.IsCompletedSuccessfully ? task.Result : null);
    }
}
