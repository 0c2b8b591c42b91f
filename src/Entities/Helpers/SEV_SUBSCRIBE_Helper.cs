/*
 * Reads and writes subscription flags kept as a string of '0' and '1' characters on a subscription
 * entity, where enum value n sits at position n - 1.
 */
using System.Linq;
using System.Text;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  public class SEV_SUBSCRIBE_Helper
  {
    private SEV_SUBSCRIBE_Entity _subscribe;

    public SEV_SUBSCRIBE_Helper(SEV_SUBSCRIBE_Entity subscribe)
    {
      _subscribe = subscribe;
    }

    public bool HasSubscription(SEV_SUBSCRIPTION subscription)
    {
      // A string too short to reach the position counts as not subscribed; for example, value 15
      // against 13 characters returns false.
      if (string.IsNullOrEmpty(_subscribe.SUBSCRIPTIONS) || _subscribe.SUBSCRIPTIONS.Length < (int)subscription)
      {
        return false;
      }
      return _subscribe.SUBSCRIPTIONS[(int)subscription - 1] == '1';
    }

    public void SetSubscription(SEV_SUBSCRIPTION subscription, bool value)
    {
      if (_subscribe.SUBSCRIPTIONS == null)
      {
        // A null string starts as 13 zeros, and shorter strings are padded with '0' below; for
        // example, value 15 on 13 characters appends 2.
        _subscribe.SUBSCRIPTIONS =
          "0000000000000";
      }

      if (_subscribe.SUBSCRIPTIONS.Length < (int)subscription)
      {
        var inc = (int)subscription - _subscribe.SUBSCRIPTIONS.Length;
        _subscribe.SUBSCRIPTIONS += new string(Enumerable.Repeat('0', inc).ToArray());
      }

      var sb = new StringBuilder(_subscribe.SUBSCRIPTIONS);
      sb[(int)subscription - 1] = value ? '1' : '0';
      _subscribe.SUBSCRIPTIONS = sb.ToString();
    }
  }
}
