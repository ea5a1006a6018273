/*
 * Contract with a single method, RecordFramerate, which takes a delay and a record time.
 */
namespace Dordevel.Ads
{
    public interface IDeviceReporter
    {
        void RecordFramerate(float delay, float recordTime);
    }
}
