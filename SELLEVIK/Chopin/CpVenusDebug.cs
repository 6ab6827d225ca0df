#define CHOPIN_SAVE_PACKET_ENABLED
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;
using MiniJSON;
using System.Collections.Generic;
using System.IO;

namespace SELLEVIK.Chopin
{
  internal class CpVenusDebug : ICpWebApiDebugProcessor
  {
    public void PrintText(object sender, string message, CpWebApiDebugLevel level)
    {
    }

    public void HookSend(object sender, byte[] buffer)
    {
#if CHOPIN_SAVE_PACKET_ENABLED
      File.WriteAllBytes(string.Format("Packet/Request{0}.bytes", send_cnt_), buffer);

      CpInazumaMsgPack.PushSetting();
      CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;
      File.WriteAllText(string.Format("Packet/Request{0}.txt", send_cnt_), CpInazumaMsgPack.Dump(buffer));
      CpInazumaMsgPack.PopSetting();

      File.WriteAllText(string.Format("Packet/Request{0}.json", send_cnt_), Json.Serialize(CpInazumaMsgPack.Unpack<Dictionary<string, object>>(buffer)));
      send_cnt_++;
#endif
    }

    public void HookRecv(object sender, byte[] buffer)
    {
#if CHOPIN_SAVE_PACKET_ENABLED
      File.WriteAllBytes(string.Format("Packet/Response{0}.bytes", recv_cnt_), buffer);

      CpInazumaMsgPack.PushSetting();
      CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;
      File.WriteAllText(string.Format("Packet/Response{0}.txt", recv_cnt_), CpInazumaMsgPack.Dump(buffer));
      CpInazumaMsgPack.PopSetting();

      File.WriteAllText(string.Format("Packet/Response{0}.json", recv_cnt_), Json.Serialize(CpInazumaMsgPack.Unpack<Dictionary<string, object>>(buffer)));
      recv_cnt_++;
#endif
    }

    private ulong send_cnt_;
    private ulong recv_cnt_;
  }
}
