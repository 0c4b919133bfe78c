// Stand-ins for the plug-ins (not the real ones): NGUI, LeanTween, Prime31 JSON, the Adjust analytics SDK and Adverty.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISlider : MonoBehaviour
{
    public float value;

    /// <summary>
    /// The notify argument is ignored, so no change callback fires, while the real slider notifies
    /// its listeners when notify is true.
    /// </summary>
    public void Set(float newValue, bool notify) { value = Math.Clamp(newValue, 0f, 1f); }
}

public class UICamera : MonoBehaviour
{
    public bool useMouse = true;
    public bool useTouch = true;
}

/// <summary>The scene's Localization holds the current language's entries.</summary>
public class Localization : MonoBehaviour
{
    public static Localization instance;
    public Dictionary<string, string> entries = new Dictionary<string, string>();

    void Awake() { instance = this; }

    public string Get(string key)
    {
        string value;
        return entries.TryGetValue(key, out value) ? value : key;
    }
}

public class LTDescr
{
    internal Image image;
    internal float from, to, time, elapsed;
    internal Func<float, float> ease = t => t;
    internal Action onComplete;

    public LTDescr setEaseOutExpo()
    {
        ease = t => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

/// <summary>Plays the tweens on the engine's frames, from a kept object of its own.</summary>
public class LeanTween : MonoBehaviour
{
    static LeanTween _runner;
    readonly List<LTDescr> _tweens = new List<LTDescr>();

    internal static LTDescr Add(LTDescr tween)
    {
        if (_runner == null)
        {
            _runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
            DontDestroyOnLoad(_runner.gameObject);
        }
        _runner._tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in _tweens.ToList())
        {
            tween.elapsed += Time.deltaTime;
            float t = Math.Min(1f, tween.elapsed / tween.time);
            var color = tween.image.color;
            color.a = tween.from + (tween.to - tween.from) * tween.ease(t);
            tween.image.color = color;
            if (t < 1f) continue;
            _tweens.Remove(tween);
            if (tween.onComplete != null) tween.onComplete();
        }
    }
}

public static class LeanTweenExt
{
    // Fades the alpha of the object's Image.
    public static LTDescr LeanAlpha(this RectTransform rectTransform, float to, float time)
    {
        var image = rectTransform.GetComponent<Image>();
        return LeanTween.Add(new LTDescr { image = image, from = image.color.a, to = to, time = time });
    }
}

namespace Prime31
{
    /// <summary>Objects become Hashtables, arrays ArrayLists, numbers doubles; the parsing is System.Text.Json's.</summary>
    public static class Json
    {
        public static object jsonDecode(string json)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json)) return Decode(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string jsonEncode(object json)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer)) Encode(writer, json);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (var p in e.EnumerateObject()) table[p.Name] = Decode(p.Value);
                    return table;
                case JsonValueKind.Array: return new ArrayList(e.EnumerateArray().Select(Decode).ToList());
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static void Encode(Utf8JsonWriter writer, object value)
        {
            if (value == null) writer.WriteNullValue();
            else if (value is string) writer.WriteStringValue((string)value);
            else if (value is bool) writer.WriteBooleanValue((bool)value);
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Encode(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (var item in (IEnumerable)value) Encode(writer, item);
                writer.WriteEndArray();
            }
            else writer.WriteNumberValue(Convert.ToDouble(value));
        }
    }
}

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }
    public enum AdjustLogLevel { Verbose, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustConfig
    {
        public readonly string appToken;
        public readonly AdjustEnvironment environment;
        public AdjustLogLevel logLevel;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }
    }

    public class AdjustEvent
    {
        public readonly string eventToken;
        public double? revenue;
        public string currency;
        public string transactionId;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
    }

    /// <summary>The analytics service is not rebuilt: each tracked event is kept and printed; nothing is tracked while switched off or before start.</summary>
    public static class Adjust
    {
        public static AdjustConfig config;
        public static bool enabled = true;
        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        public static void start(AdjustConfig adjustConfig) { config = adjustConfig; }
        public static void setEnabled(bool enabled) { Adjust.enabled = enabled; }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (config == null || !enabled) return;
            trackedEvents.Add(adjustEvent);
            Console.WriteLine("Adjust event " + adjustEvent.eventToken + (adjustEvent.revenue != null ? " revenue " + adjustEvent.revenue + " " + adjustEvent.currency + " transaction " + adjustEvent.transactionId : string.Empty));
        }

        internal static void Reset()
        {
            config = null;
            enabled = true;
            trackedEvents.Clear();
        }
    }
}

namespace Adverty
{
    public static class AdvertySettings
    {
        public static Camera mainCamera;

        public static void SetMainCamera(Camera camera) { mainCamera = camera; }
    }
}
