/*
 * Gives fifteen column names consecutive zero-based indices, from Name at 0 through StopEdit at
 * 14.
 */
namespace ParameterControl
{
    internal enum ParameterColumnNameIndex{ Name,Set,ValueRange,SetInit,Unit,SetModel,EffectTime,Addr,Min,Max,Desceibe,CodeSign,PointNum,Root,StopEdit}
}
