// Stands in for the share SDK's result types (UniShare.ResponseResult, UniShare.ReturnType) that
// its callbacks carry (src/UIShareView.cs, src/UIAchievementInfoView.cs compare returnType).
// Cancel is the answer the stand-in SDK gives.
namespace UniShare
{
    public enum ReturnType
    {
        Success,
        Share_Success,
        Cancel,
    }

    public class ResponseResult
    {
        public ReturnType returnType;

        public ResponseResult(ReturnType returnType)
        {
            this.returnType = returnType;
        }
    }
}
