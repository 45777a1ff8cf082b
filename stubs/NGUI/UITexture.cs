// Stand-in for NGUI 2.x's UITexture (not NGUI's code): a widget showing a texture; only its
// colour and enabled flag are kept.
public class UITexture : UIWidget
{
}
