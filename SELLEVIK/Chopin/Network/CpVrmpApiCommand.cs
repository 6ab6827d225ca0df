using UnityEngine;

namespace SELLEVIK.Chopin.Network
{
/// <summary>
/// Request data handed to CpVrmpTcpProtocol; Key, Scope and id_list go into the signed content next
/// to the command parameter.
/// </summary>
public class CpVrmpApiCommand
{
    /// <summary>
    /// API TCP コマンドヘッダー
    /// </summary>
    public CpWebApiCommand BaseCommand;
    /// <summary>
    /// APIキー
    /// </summary>
    public string Key;

    /// <summary>
    /// item,coin,gift
    /// </summary>
    public string Scope;
    public uint[] id_list;
}

}
