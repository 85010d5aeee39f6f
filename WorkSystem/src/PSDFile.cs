/*
 * Loads a layered image file with PsdFile, decodes its composite into Img, and, once Img is set,
 * ReadLayers rebuilds LayerImageList from each layer.
 */
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using CommonLib.Photoshop;

namespace WorkSystem
{
	public class PSDFile : FileManager
	{
		public PsdFile psd = new PsdFile();
		public Image Img = null;
		public List<Image> LayerImageList = new List<Image>();
		public string FilePath = "";



		public override int ReadFile( string FileName )
		{
			try {
				FilePath = FileName;
				psd.Load( FileName );
				Img = ImageDecoder.DecodeImage( psd );
				return 1;
			} catch {
				return -1;
			}
		}

		public void ReadLayers()
		{
			if( Img == null )
				return;
			LayerImageList.Clear();
			for( int i = 0; i < psd.Layers.Count; i++ ) {
				Image LayerImg = ImageDecoder.DecodeImage( psd.Layers[ i ] );
				// Layers that decode to null are skipped, so indexes may not match psd.Layers.
				if( LayerImg != null )
					LayerImageList.Add( LayerImg );
			}
		}
	}
}
