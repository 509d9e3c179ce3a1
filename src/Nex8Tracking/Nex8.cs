/*
 * Sends app, session, catalog, purchase and member events to a native tracking backend as JSON
 * strings. Tracker is a lazily created singleton whose methods pass straight to an ITracking
 * chosen once by the factory. That backend makes native calls on iOS, uses an Android
 * implementation on Android, and on every other platform, including the editor, is a stub that
 * only logs. Item and Member are JsonObjects filled through builders, where sentinel values mark
 * unset numbers so those keys are omitted. The opt-out URL arrives later through a callback held
 * in a static field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using AOT;
using System.Runtime.CompilerServices;
using Nex8Tracking.Internal.Serialize;
using Nex8Tracking.Internal.Native;
using Nex8Tracking.Internal.Native.IOS;

namespace Nex8Tracking {
  /// <summary>
  /// Keeps no state beyond the backend reference and enforces no call order; sequencing, such as
  /// initializing before sending events, is left to callers.
  /// </summary>
  public sealed class Tracker {
    public enum Mode {Release, Debug}
    /// <summary>
    /// The backend is fixed here, on the first read of Instance, from the platform reported at that
    /// moment.
    /// </summary>
    private Tracker() { this.IMPL = TrackingInterfaceFactory.CreateTrackingInterface(); }
    private static Tracker instance = null;
    private ITracking IMPL;

    public void Initialize(string sdkKey) { this.IMPL.InitializeTracker(sdkKey); }
    /// <summary>
    /// The enum is sent as its underlying value: Release is 0 and Debug is 1.
    /// </summary>
    public void SetTrackingMode(Tracker.Mode mode) { this.IMPL.SetTrackingMode((int) mode); }
    public void OpenedApp() { this.IMPL.OpenedApp(); }
    public void OptOutTracking() { this.IMPL.OptOutTracking(); }
    /// <summary>
    /// Nothing is returned here; on iOS the URL is delivered later through OptOutUrlCallback, while
    /// the stub only logs and never calls it.
    /// </summary>
    public void GetOptOutUrl(Action<string> callback) { this.IMPL.GetOptOutUrl(callback); }
    public void StartSession() { this.IMPL.StartSession(); }
    public void EndSession() { this.IMPL.EndSession(); }
    /// <summary>
    /// An empty list serialises to "[]".
    /// </summary>
    public void DisplayedItems(List<Item> items) { this.IMPL.DisplayedItems(ToJsonObjectArray(items).ToJsonString()); }
    public void AddedToShippingCart(List<Item> items) { this.IMPL.AddedToShippingCart(ToJsonObjectArray(items).ToJsonString()); }
    /// <summary>
    /// Serialises one object with the order id, the four prices and the nested item array. For
    /// example, order "A1" with amountPrice 1200.5 gives pairs such as "eo": "A1" and "ez": 1200.5,
    /// plus "items": [...].
    /// </summary>
    public void BoughtItems(string order, double amountPrice, double discountPrice, double shippingPrice, double taxPrice, List<Item> items) {
      JsonObject jsonObject = new JsonObject();
      jsonObject.Put("eo", order);
      jsonObject.Put("ez", amountPrice);
      jsonObject.Put("ed", discountPrice);
      jsonObject.Put("ef", shippingPrice);
      jsonObject.Put("et", taxPrice);
      // The array is stored as a value and written inline through IJsonSerializer; an empty list
      // gives "items": [].
      jsonObject.Put("items", ToJsonObjectArray(items));
      this.IMPL.BoughtItems(jsonObject.ToJsonString());
    }
    public void RegisteredMember(Member member) { this.IMPL.RegisteredMember(member.ToJsonString()); }
    public void LoggedIn(Member member) { this.IMPL.LoggedIn(member.ToJsonString()); }
    /// <summary>
    /// Created on first read and reused for the life of the process.
    /// </summary>
    public static Tracker Instance {
      get {
        if (instance == null) {
          instance = new Tracker();
        }
        return instance;
      }
    }
    /// <summary>
    /// ConvertAll upcasts each element because a List&lt;Item&gt; can't be passed where a
    /// List&lt;JsonObject&gt; is expected; the result is a new list, and a null list throws
    /// NullReferenceException.
    /// </summary>
    static private JsonObjectArray ToJsonObjectArray<T>(List<T> list) where T : JsonObject { return new JsonObjectArray(list.ConvertAll<JsonObject>(delegate(T c){return AsJsonObject<T>(c);})); }
    static private JsonObject AsJsonObject<T>(T c) where T:JsonObject {return c;}
  }

  /// <summary>
  /// Product record: every string key is written, as "" when never set, while each numeric key
  /// appears only once set.
  /// </summary>
  public sealed class Item : JsonObject {
    public class Builder {
      string category1 = string.Empty;
      string category2 = string.Empty;
      string category3 = string.Empty;
      string name = string.Empty;
      string webUrl = string.Empty;
      string urlScheme = string.Empty;
      string code = string.Empty;
      string sku = string.Empty;
      string explanation = string.Empty;
      string currency = string.Empty;
      /// <summary>
      /// int.MinValue marks an unset stock or quantity, so passing int.MinValue explicitly also
      /// leaves the key out.
      /// </summary>
      int stock = int.MinValue;
      int quantity = int.MinValue;
      /// <summary>
      /// Double.MinValue plays the same role for the three prices.
      /// </summary>
      double costPrice = Double.MinValue;
      double unitPrice = Double.MinValue;
      double amountPrice = Double.MinValue;
      public Builder() {}
      /// <summary>
      /// Every setter returns the same builder, so calls chain.
      /// </summary>
      public Builder SetCategory1(string category1){this.category1 = category1; return this;}
      public Builder SetCategory2(string category2){this.category2 = category2; return this;}
      public Builder SetCategory3(string category3){this.category3 = category3; return this;}
      public Builder SetName(string name){this.name = name; return this;}
      public Builder SetWebSiteUrl(string webUrl){this.webUrl = webUrl; return this;}
      public Builder SetAppUrlScheme(string urlScheme){this.urlScheme = urlScheme; return this;}
      public Builder SetCode(string code){this.code = code; return this;}
      public Builder SetSku(string sku){this.sku = sku; return this;}
      public Builder SetExplanation(string explanation){this.explanation = explanation; return this;}
      public Builder SetCurrency(string currency){this.currency = currency; return this;}
      public Builder SetStock(int stock){this.stock = stock; return this;}
      public Builder SetQuantity(int quantity){this.quantity = quantity; return this;}
      public Builder SetAmountPrice(double amountPrice){this.amountPrice = amountPrice; return this;}
      public Builder SetUnitPrice(double unitPrice){this.unitPrice = unitPrice; return this;}
      public Builder SetCostPrice(double costPrice){this.costPrice = costPrice; return this;}
      /// <summary>
      /// Values are copied into the new Item's dictionary, so later setter calls don't change items
      /// already built and one builder can build several items.
      /// </summary>
      public Item Build() {return new Item(this);}
      /// <summary>
      /// Internal getters let the private Item constructor read builder state without exposing it
      /// outside the assembly.
      /// </summary>
      internal string Category1 { get { return this.category1; } }
      internal string Category2 { get { return this.category2; } }
      internal string Category3 { get { return this.category3; } }
      internal string Name { get { return this.name; } }
      internal string WebUrl { get { return this.webUrl; } }
      internal string UrlScheme { get { return this.urlScheme; } }
      internal string Code { get { return this.code; } }
      internal string Sku { get { return this.sku; } }
      internal string Explanation { get { return this.explanation; } }
      internal string Currency { get { return this.currency; } }
      internal int Stock { get { return this.stock; } }
      internal int Quantity { get { return this.quantity; } }
      internal double CostPrice { get { return this.costPrice; } }
      internal double UnitPrice { get { return this.unitPrice; } }
      internal double AmountPrice { get { return this.amountPrice; } }
    }
    private Item(Item.Builder builder) {
      // Strings are stored as given; a null passed to a setter is later written as an empty
      // string.
      base.Put("ec1", builder.Category1);
      base.Put("ec2", builder.Category2);
      base.Put("ec3", builder.Category3);
      base.Put("en", builder.Name);
      base.Put("ew", builder.WebUrl);
      base.Put("eu", builder.UrlScheme);
      base.Put("ei", builder.Code);
      base.Put("es", builder.Sku);
      base.Put("ee", builder.Explanation);
      base.Put("ecy", builder.Currency);
      // Example: with no SetStock call no "est" key is written, while SetStock(0) writes "est": 0.
      if (builder.Stock != int.MinValue) base.Put("est", builder.Stock);
      if (builder.Quantity != int.MinValue) base.Put("eq", builder.Quantity);
      if (builder.CostPrice != Double.MinValue) base.Put("ecp", builder.CostPrice);
      if (builder.UnitPrice != Double.MinValue) base.Put("eup", builder.UnitPrice);
      if (builder.AmountPrice != Double.MinValue) base.Put("ea", builder.AmountPrice);
    }
  }

  /// <summary>
  /// Member profile: "sx", "oc", "pf" and "ac" are always written; generation and birth time only
  /// when set.
  /// </summary>
  public sealed class Member : JsonObject {
    public enum Sex {Male = 1, Female = 2}
    public enum Generation {Tenth = 10, Twenties = 20, Thirties = 30, Forties = 40, Fifties = 50, Sixties = 60, SeventiesOver = 70}
    public class Builder {
      public Builder() {}
      /// <summary>
      /// Sex and generation default to 0, which matches no named member of either enum.
      /// </summary>
      Sex sex;
      Generation generation;
      /// <summary>
      /// int.MinValue marks an unset birth time, as in Item.
      /// </summary>
      int birthTime = int.MinValue;
      string occupation = string.Empty;
      string residence = string.Empty;
      string accountId = string.Empty;
      public Builder SetSex(Sex sex){this.sex = sex; return this;}
      public Builder SetGeneration(Generation generation){this.generation = generation; return this;}
      public Builder SetBirthTime(int birthTime){this.birthTime = birthTime; return this;}
      public Builder SetOccupation(string occupation){this.occupation = occupation; return this;}
      public Builder SetResidence(string residence){this.residence = residence; return this;}
      public Builder SetAccountId(string accountId){this.accountId = accountId; return this;}
      public Member Build() {return new Member(this);}
      internal Sex Sex { get { return this.sex; } }
      internal Generation Generation { get { return this.generation; } }
      internal int BirthTime { get { return this.birthTime; } }
      internal string Occupation { get { return this.occupation; } }
      internal string Residence { get { return this.residence; } }
      internal string AccountId { get { return this.accountId; } }
    }
    private Member(Member.Builder builder) {
      // Written even when SetSex was never called, giving "sx": 0.
      base.Put("sx", (int)builder.Sex);
      // 0 is the unset default; any other value, named or not, is written.
      if (builder.Generation != 0) base.Put("gn", (int)builder.Generation);
      if (builder.BirthTime != int.MinValue) base.Put("bt", builder.BirthTime);
      base.Put("oc", builder.Occupation);
      base.Put("pf", builder.Residence);
      base.Put("ac", builder.AccountId);
    }
  }

  namespace Internal.Serialize {
    public class JsonObject : IJsonSerializer {
      /// <summary>
      /// Filled only through Put; enumeration of this dictionary sets the order of keys in the
      /// output.
      /// </summary>
      private Dictionary<string, System.Object> keyValuePairs;

      public JsonObject() {
        keyValuePairs = new Dictionary<string, System.Object>();
      }

      /// <summary>
      /// The indexer overwrites an existing key, so the last value put under a key wins.
      /// </summary>
      internal void Put(string key, System.Object value) {
        keyValuePairs[key] = value;
      }

      /// <summary>
      /// No keys gives an empty string, not "{}". Numbers are written bare in the invariant culture,
      /// strings escaped in quotes (null as ""), and nested serialisers inline.
      /// </summary>
      public String ToJsonString() {
        if (keyValuePairs.Count == 0) {
          return string.Empty;
        }

        StringBuilder sb = new StringBuilder();

        sb.Append("{");

        // Each pair is written as "key": value followed by a comma; the comma after the last pair
        // is removed below.
        foreach (KeyValuePair<string, System.Object> kv in keyValuePairs) {
          sb.Append("\""+ kv.Key + "\"");
          sb.Append(": ");

          object value = kv.Value;
          // Only Int32, Single and Double values are written as bare numbers.
          if (IsNumericValue(value)) {
            // Invariant culture keeps '.' as the decimal separator, so 1.5 stays 1.5 even where
            // the current culture uses a comma.
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
          } else if (value is string || value == null) {
            sb.Append("\"");
            foreach (char c in Convert.ToString(value)) {
              // Quotes and backslashes get a backslash prefix: a"b becomes a\"b.
              if (c == '"' || c == '\\') {
                sb.Append('\\').Append(c);
              } else if (c < ' ') {
                sb.Append("\\u").Append(((int) c).ToString("x4"));
              } else {
                sb.Append(c);
              }
            }
            sb.Append("\"");
          } else if (value is IJsonSerializer) {
            sb.Append((value as IJsonSerializer).ToJsonString());
          }
          sb.Append(",");
        }
        // At least one pair was written, so this removes a trailing comma rather than the opening
        // brace.
        sb.Remove(sb.Length - 1, 1);
        sb.Append("}");

        return sb.ToString();
      }

      static private Boolean IsNumericValue(System.Object value) {
        return value is System.Int32 || value is System.Single || value is System.Double;
      }
    }

    /// <summary>
    /// ReadOnlyCollection wraps the given list without copying it; each element is serialised with
    /// JsonObject's rules.
    /// </summary>
    class JsonObjectArray : System.Collections.ObjectModel.ReadOnlyCollection<JsonObject>, IJsonSerializer {
      internal JsonObjectArray(List<JsonObject> list) : base(list) {}

      /// <summary>
      /// An empty collection gives "[]".
      /// </summary>
      public String ToJsonString() {
        if (this.Count == 0) {
          return "[]";
        }

        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        foreach (JsonObject jsonObject in this) {
          sb.Append(jsonObject.ToJsonString());
          sb.Append(",");
        }
        // Drops the comma after the last element; the Count check above ensures one exists.
        sb.Remove(sb.Length - 1, 1);
        sb.Append("]");
        return sb.ToString();
      }
    }
  }

  namespace Internal.Native {
    class TrackingInterfaceFactory {
      internal static ITracking CreateTrackingInterface() {
        // Application.platform is read each time the factory runs, which Tracker does once.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
          return new IOS.IOSTracking();
        } else if (Application.platform == RuntimePlatform.Android) {
          return new Android.AndroidTracking();
        }
        // Every other platform, including the editor, gets the logging stub.
        return new Stub();
      }

      /// <summary>
      /// Logs each call and its argument to the Unity console instead of calling native code.
      /// </summary>
      class Stub : ITracking {
        public void InitializeTracker(string sdkKey){Debug.Log("InitializeTracker: " + sdkKey);}
        public void SetTrackingMode(int trackingMode){Debug.Log("SetTrackingMode: " + trackingMode);}
        public void OpenedApp(){Debug.Log("OpenedApp");}
        public void OptOutTracking(){Debug.Log("OptOutTracking");}
        public void GetOptOutUrl(Action<string> callback){Debug.Log("GetOptOutUrl");}
        public void StartSession(){Debug.Log("StartSession");}
        public void EndSession(){Debug.Log("EndSession");}
        public void DisplayedItems(string jsonString){Debug.Log("DisplayedItems: " + jsonString);}
        public void AddedToShippingCart(string jsonString){Debug.Log("AddedToShippingCart: " + jsonString);}
        public void BoughtItems(string jsonString){Debug.Log("BoughtItems: " + jsonString);}
        public void RegisteredMember(string jsonString){Debug.Log("RegisteredMember: " + jsonString);}
        public void LoggedIn(string jsonString){Debug.Log("LoggedIn: " + jsonString);}
      }
    }
  }

  namespace Internal.Native.IOS {
    /// <summary>
    /// "__Internal" binds these externs to functions linked into the app binary itself, as iOS
    /// builds require.
    /// </summary>
    class IOSTracking : ITracking {
      [DllImport ("__Internal")] private extern static void nex8_initializeTracker(string key);
      [DllImport ("__Internal")] private extern static void nex8_setTrackingMode(int trackingMode);
      [DllImport ("__Internal")] private extern static void nex8_optOutTracking();
      [DllImport ("__Internal")] private extern static void nex8_getOptOutUrl(NativeCallback callback);
      [DllImport ("__Internal")] private extern static void nex8_openedApp();
      [DllImport ("__Internal")] private extern static void nex8_startSession();
      [DllImport ("__Internal")] private extern static void nex8_endSession();
      [DllImport ("__Internal")] private extern static void nex8_displayedItems(string jsonString);
      [DllImport ("__Internal")] private extern static void nex8_addedToShippingCart(string jsonString);
      [DllImport ("__Internal")] private extern static void nex8_boughtItems(string jsonString);
      [DllImport ("__Internal")] private extern static void nex8_registeredMember(string jsonString);
      [DllImport ("__Internal")] private extern static void nex8_loggedIn(string jsonString);
      
      /// <summary>
      /// Static because the native callback below must be a static method; it is a single slot, so
      /// a second request before the first reply replaces the earlier callback.
      /// </summary>
      static Action<string> callback = null;
      /// <summary>
      /// Delegate type matching the native callback signature, with the URL marshalled as a string.
      /// </summary>
      internal delegate void NativeCallback(string url);

      public void InitializeTracker(string sdkKey) { nex8_initializeTracker(sdkKey); }
      public void SetTrackingMode(int trackingMode) { nex8_setTrackingMode(trackingMode); }
      public void OpenedApp() { nex8_openedApp(); }
      public void OptOutTracking() { nex8_optOutTracking(); }
      public void GetOptOutUrl(Action<string> callback) { 
        IOSTracking.callback = callback; 
        // The static method is converted to a NativeCallback delegate for the native call.
        nex8_getOptOutUrl(OptOutUrlCallback);
      }
      public void StartSession() { nex8_startSession(); }
      public void EndSession() { nex8_endSession(); }
      public void DisplayedItems(string jsonString) { nex8_displayedItems(jsonString); }
      public void AddedToShippingCart(string jsonString) { nex8_addedToShippingCart(jsonString); }
      public void BoughtItems(string jsonString) { nex8_boughtItems(jsonString); }
      public void RegisteredMember(string jsonString) { nex8_registeredMember(jsonString); }
      public void LoggedIn(string jsonString) { nex8_loggedIn(jsonString); }

      /// <summary>
      /// Marks the method so ahead-of-time builds can expose it to native code.
      /// </summary>
      [MonoPInvokeCallback(typeof(NativeCallback))]
      static void OptOutUrlCallback(string url) {
        // Runs the stored callback once and clears it, so a further native call without a new
        // request does nothing.
        if (callback != null) {
          callback(url);
          callback = null;
        }
      }
    }
  }
}
