/*
 * Shows the first camera in CameraImage and, every 0.2 seconds, hands its current frame to ZXing's
 * BarcodeReader until a code is read. The decoded text goes to ResultText, which StartScanQR
 * empties, so callers treat a non-empty ResultText as a result. StopScanQR ends the scan and
 * releases the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 二维码扫描：摄像头画面逐帧交给ZXing识别，识别到后停止
/// </summary>
public class ScanQRcode : MonoBehaviour {
    public static ScanQRcode UserQR;
    public RawImage CameraImage;
    [System.NonSerialized]
    public string ResultText = string.Empty;
    private WebCamTexture CameraTexture;

    void Awake() {
        UserQR = this;
    }

    public void StartScanQR() {
        ResultText = string.Empty;
        CameraTexture = new WebCamTexture(WebCamTexture.devices[0].name);
        CameraImage.texture = CameraTexture;
        CameraTexture.Play();
        // Started by name so that StopScanQR can stop it with StopCoroutine using the same name.
        StartCoroutine("ScanQR");
    }

    public void StopScanQR() {
        StopCoroutine("ScanQR");
        if (CameraTexture != null) {
            CameraTexture.Stop();
            CameraTexture = null;
        }
    }

    IEnumerator ScanQR() {
        ZXing.BarcodeReader Reader = new ZXing.BarcodeReader();
        while (true) {
            yield return new WaitForSeconds(0.2f);
            ZXing.Result Result = Reader.Decode(CameraTexture.GetPixels32(), CameraTexture.width, CameraTexture.height);
            // On a hit the camera is stopped before the coroutine ends itself.
            if (Result != null) {
                ResultText = Result.Text;
                StopScanQR();
                yield break;
            }
        }
    }
}
