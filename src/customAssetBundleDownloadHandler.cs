using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

//! Clase manejadora para personalizar la descarga del asset bundle.
internal class CustomAssetBundleDownloadHandler : DownloadHandlerScript
{
	private string _targetFilePath;
	private Stream _fileStream;

	/// <summary>
	/// The 4096-byte buffer is preallocated and reused by Unity for every chunk, so only dataLength
	/// bytes of data are valid.
	/// </summary>
	public CustomAssetBundleDownloadHandler(string targetFilePath) :
	base(new byte[4096])
	{
		_targetFilePath = targetFilePath;
	}

	protected override bool ReceiveData(byte[] data, int dataLength){
		if (_fileStream == null)
		{
			// Opened lazily on the first chunk. Create truncates, so an older and longer file
			// keeps none of its trailing bytes.
			_fileStream = File.Create(_targetFilePath);
		}
		_fileStream.Write(data, 0, dataLength);
		return true;
	}

	protected override void CompleteContent() {
		// With no data received the stream was never opened.
		if (_fileStream != null) {
			_fileStream.Close();
		}
	}
}
