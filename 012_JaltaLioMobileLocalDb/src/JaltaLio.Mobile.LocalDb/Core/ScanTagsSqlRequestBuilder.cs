/*
 * Assembles a separate SQL statement for each scanned-tag category from shared CTE fragments and
 * two static settings, the session id and the select list. Each statement property reads both
 * settings at access time, so InitScanSessionId and SetSelectOperator must be called before a
 * property is read. Because the settings are process-wide, a later call from any caller changes
 * the next result. The three public constants are select lists for SetSelectOperator: a count, all
 * columns, or the key only.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain;

namespace JaltaLio.Mobile.LocalDb.Core;

public class ScanTagsSqlRequestBuilder
{
    /// <summary>
    /// For example, after SetSelectOperator(csTagsCountSelectOperator) and InitScanSessionId(7),
    /// TotalTagsSqlStatement reads SELECT count(ST.Key) FROM ScannedTagEntity AS ST WHERE
    /// ST.SessionId = 7.
    /// </summary>
    public const string csTagsCountSelectOperator    = "count(ST.Key)";
    public const string csTagsAllFieldsSelectOperator = "*";
    public const string csTagsKeySelectOperator       = "ST.Key";

    private const string _productEntityName = "ProductEntity";
    private const string _scanTagEntityName = "ScannedTagEntity";
    private const string _inventoryEntityName = "InventoryTagEntity";
    
    private static int _sessionId;
    /// <summary>
    /// Null until SetSelectOperator runs. Interpolating null gives an empty string, which leaves
    /// SELECT with no column list.
    /// </summary>
    private static string _selectOperator;

    #region CteStatements

    /// <summary>
    /// These CTEs are fields, built once, because they do not depend on the session.
    /// _cteScannedTags is a property so that it picks up the current _sessionId on every read.
    /// </summary>
    private static string _cteValidProducts =
        "\nValidProducts AS (\n" +
        "    SELECT P.Key\n" +
        $"    FROM {_productEntityName} AS P\n" +
        "    WHERE P.IsDeleted = 0 AND P.Status = 2)";

    /// <summary>
    /// This CTE also selects ST.EPC, so a '*' select list returns EPC too.
    /// </summary>
    private static string _cteScannedTags => $"\nScannedTags AS (\n" +
               "    SELECT ST.Key, ST.SerialNumber, ST.EPC\n" +
               $"    FROM {_scanTagEntityName} AS ST\n" +
               $"    WHERE ST.SessionId = {_sessionId})";

    private static string _cteTaggedInventory =
        "\nTaggedInventory AS (\n" +
        "    SELECT IT.Key, IT.SerialNumber, IT.Status\n" +
        $"    FROM {_inventoryEntityName} AS IT)";

    #endregion

    
    #region SqlStatements

    /// <summary>
    /// Reads ScannedTagEntity directly, without CTEs, so every tag of the session is included
    /// whatever its product.
    /// </summary>
    public static string TotalTagsSqlStatement =>
        $"\nSELECT {_selectOperator}\n" +
        $"    FROM {_scanTagEntityName} AS ST\n" +
        $"    WHERE ST.SessionId = {_sessionId}";

    public static string UnknownTagsSqlStatement =>
        $"\nSELECT {_selectOperator}\n" +
        $"    FROM {_scanTagEntityName} AS ST\n" +
        $"    WHERE ST.SessionId = {_sessionId}\n" +
        $"    AND ST.Key NOT IN (SELECT Key FROM {_productEntityName})";

    /// <summary>
    /// Reverified, Found and Archived differ only in the inventory Status they require: 1, 2 or 3.
    /// </summary>
    public static string ReverifiedTagsSqlStatement =>
        "\nWITH\n" +
        _cteValidProducts + ",\n" +
        _cteScannedTags + ",\n" +
        _cteTaggedInventory + "\n\n" +

        "SELECT " + _selectOperator + "\n" +
        "    FROM ScannedTags AS ST\n" +
        "    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
        "    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
        "    WHERE IT.Status = 1\n";

    public static string FoundTagsSqlStatement =>
        "\nWITH\n" +
        _cteValidProducts + ",\n" +
        _cteScannedTags + ",\n" +
        _cteTaggedInventory + "\n\n" +

        "SELECT " + _selectOperator + "\n" +
        "    FROM ScannedTags AS ST\n" +
        "    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
        "    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
        "    WHERE IT.Status = 2\n";

    public static string ArchivedTagsSqlStatement =>
        "\nWITH\n" +
        _cteValidProducts + ",\n" +
        _cteScannedTags + ",\n" +
        _cteTaggedInventory + "\n\n" +

        "SELECT " + _selectOperator + "\n" +
        "    FROM ScannedTags AS ST\n" +
        "    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
        "    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
        "    WHERE IT.Status = 3\n";

    public static string NewTagsSqlStatement =>
        "\nWITH\n" +
        _cteValidProducts + ",\n" +
        _cteScannedTags + ",\n" +
        _cteTaggedInventory + "\n\n" +

        "SELECT " + _selectOperator + " \n" +
        "\tFROM ScannedTags AS ST\n" +
        "\tJOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
        "\tWHERE NOT EXISTS (\n" +
        "\t\tSELECT 1\n" +
        "\t\tFROM TaggedInventory AS IT\n" +
        "\t\tWHERE ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber)\n";

    /// <summary>
    /// Draft and Inactive join ProductEntity directly, so they are not limited to ValidProducts'
    /// Status 2.
    /// </summary>
    public static string DraftTagsSqlStatement =>
        "\nWITH\n" +
        _cteScannedTags + "\n\n" +

        "SELECT " + _selectOperator + " \n" +
        "    FROM ScannedTags AS ST\n" +
        $"    JOIN {_productEntityName} AS P ON ST.Key = P.Key\n" +
        "    WHERE P.IsDeleted = 0 AND P.Status = 1\n";

    public static string InactiveTagsSqlStatement =>
        "\nWITH\n" +
        _cteScannedTags + "\n\n" +

        "SELECT " + _selectOperator + " \n" +
        "    FROM ScannedTags AS ST\n" +
        $"    JOIN {_productEntityName} AS P ON ST.Key = P.Key\n" +
        "    WHERE P.IsDeleted = 1\n";

    #endregion

    public static void InitScanSessionId(int id)
    {
        _sessionId = id;
    }

    public static void SetSelectOperator(string selectOperator)
    {
        _selectOperator = selectOperator;
    }
}
