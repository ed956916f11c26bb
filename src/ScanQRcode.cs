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
        ZXing.BarcodeReaderGeneric Reader = new ZXing.BarcodeReaderGeneric();
        while (true) {
            yield return new WaitForSeconds(0.2f);
            Color32[] Pixels = CameraTexture.GetPixels32();
            byte[] Bytes = new byte[Pixels.Length * 4];
            for (int i = 0; i < Pixels.Length; i++) {
                Bytes[i * 4] = Pixels[i].r;
                Bytes[i * 4 + 1] = Pixels[i].g;
                Bytes[i * 4 + 2] = Pixels[i].b;
                Bytes[i * 4 + 3] = Pixels[i].a;
            }
            ZXing.Result Result = Reader.Decode(new ZXing.RGBLuminanceSource(Bytes, CameraTexture.width, CameraTexture.height, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32));
            if (Result != null) {
                ResultText = Result.Text;
                StopScanQR();
                yield break;
            }
        }
    }
}
