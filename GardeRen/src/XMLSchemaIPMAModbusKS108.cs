/// <summary>
/// Has no state or behaviour, only an empty parameterless constructor.
/// </summary>
public class XMLSchemaIPMAModbusKS108
{
    public XMLSchemaIPMAModbusKS108()
    {
    }
}
