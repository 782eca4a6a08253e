public class GVGUrlConfig
{
	public enum UrlEnum
	{
		// The same request as the log fetch of GVGLiveItemController.
		WORD_GVG_LOG = 25004,
		WORD_GVG_DRAW_REWARD = 25006,
		GET_GVG_LOG_LIST = 25008,
	}
}
