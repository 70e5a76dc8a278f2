using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

public class SqlDalPlaceholder
{
    public SqlDalPlaceholder()
    {
    }
}

namespace sqlDal
{
    public partial class SqlHelper
    {
    }
}
