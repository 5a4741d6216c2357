using System.Threading.Tasks;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services.SpecFlowBackdoor
{
    public class TestQRScanService:IQrScanService
    {
        public void InitializeScanner()
        {

        }

        public async Task<string> Scan()
        {
            // The short wait keeps the call truly asynchronous, as a real scan would be.
            await Task.Delay(100);//Integration testing purpose

            // Always yields the same inspection deep link, so tests land on group 1436.
            return "com.ralrinex.garnotec://qrLaunch/inspection?groupId=1436";
        }
    }
}
