using System;
using System.Collections.Generic;
using PrivaLia;
using GalreVio.DAL;

namespace PDAWcf
{
    public partial class pdaDataCache
    {
    }
}
