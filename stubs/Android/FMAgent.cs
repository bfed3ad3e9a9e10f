// Stands in for cn.tongdun.android.shell.FMAgent, the Tongdun anti-fraud SDK's entry class:
// only its two environment names.
namespace AndroidApp
{
    [UnityEngine.JavaClass("cn.tongdun.android.shell.FMAgent")]
    public class FMAgent
    {
        public static readonly string ENV_SANDBOX = "sandbox";
        public static readonly string ENV_PRODUCTION = "product";
    }
}
