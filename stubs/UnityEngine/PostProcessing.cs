// Stand-in for the Post Processing Stack v1 (UnityEngine.PostProcessing): no image effects; the
// profile keeps which effects are switched on.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled { get; set; }
    }
    public class ColorGradingModel : PostProcessingModel { }
    public class DepthOfFieldModel : PostProcessingModel { }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
