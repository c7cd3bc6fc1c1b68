// Stand-in for the Unity engine's bridge to Java (AndroidJavaObject) and the Java plug-ins behind it: there is no Java
// side, so each call is recorded in Calls and answered with the empty value of its type (false, 0, "") unless a test
// sets Answer; only the network state answers from Application.internetReachability, and billing answers the product
// request with the products its init registered, each at ProductPrice. Ads thus answer "not available" and buying stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public struct JavaCall
        {
            public string className, method;
            public object[] args;
            public override string ToString() => className + "." + method + "(" + string.Join(", ", args) + ")";
        }

        public static readonly List<JavaCall> Calls = new List<JavaCall>();
        // Test hook: (class, method, args) -> answer; a null answer falls back to the empty value.
        public static Func<string, string, object[], object> Answer;
        // The price billing gives every product.
        public static string ProductPrice = "$0.99";
        static string s_Products = "[]";

        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Send("<init>", args);
        }

        object Send(string method, object[] args)
        {
            args = args ?? new object[0];
            lock (Calls) Calls.Add(new JavaCall { className = m_ClassName, method = method, args = args });
            object answer = Answer?.Invoke(m_ClassName, method, args);
            // The device's network state follows the engine's reachability: 0 offline, 1 wifi, 4 mobile data.
            if (answer == null && method == "getNetworkState")
                answer = Application.internetReachability == NetworkReachability.NotReachable ? 0 : Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? 1 : 4;
            // Billing keeps the product ids its init takes (a JSON list) and sends their prices to the scene's device listener.
            if (method == "CMPInitPurchase") s_Products = (string)args[3];
            if (method == "CMPRequestProducts")
                GameObject.Find("deviceObj")?.SendMessage("sendPurchaseInfo",
                    JsonSerializer.Serialize(JsonSerializer.Deserialize<string[]>(s_Products).Select(id => new { productId = id, price = ProductPrice })));
            return answer;
        }

        public void Call(string methodName, params object[] args) { Send(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Send(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Send(methodName, args);
            if (r is T t) return t;
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }
    }
}
