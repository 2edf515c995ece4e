/*
 * Holds the client's shop list in a static field, filled either from server JSON by ConvertShop or
 * from till config lines by LoadNewClientShops; each call replaces the previous contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using CloudReporter.Tools;

namespace CloudReporter.Cloud
{
    public class Shops
    {
        public class Shop
        {
            public int Id { get; set; }
            public int CustomerNo { get; set; }
            public int ShopNo { get; set; }
            public int ECRNo { get; set; }
            public string Company { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Street { get; set; }
            public string CountryCode { get; set; }
            public string Town { get; set; }
            public string Telephon { get; set; }
            public string EMail { get; set; }

            public string Password { get; set; }
            public string API_Id { get; set; }
            public bool Activ { get; set; }
        }

        /// <summary>
        /// Shared across all Shops instances.
        /// </summary>
        public static List<Shop> ClientShops = new List<Shop>();

        /// <summary>
        /// Sorts by ShopNo; within each group sharing a ShopNo, the first is marked Activ and
        /// Telephon numbers them 1..n. Example: ShopNo 2, 2, 3 gives Activ true/"1", false/"2",
        /// false/"1". Returns the number of shops.
        /// </summary>
        public int ConvertShop(string jsonString)
        {
            ClientShops = JsonSerializer.Deserialize<List<Shop>>(jsonString);
            ClientShops = ClientShops.OrderBy(x => x.ShopNo).ToList();
            foreach (var shop in ClientShops)
            {
                shop.Activ = false;
                shop.Telephon = "1";
                // FindAll never returns null, so only the count check matters.
                var shopList = ClientShops.FindAll(x => x.ShopNo == shop.ShopNo);
                if (shopList != null && shopList.Count > 1)
                {
                    shopList[0].Activ = true;
                    for (int i = 0; i < shopList.Count; i++)
                    {
                        shopList[i].Telephon = (i + 1).ToString();
                    }
                }
            }
            return ClientShops.Count;
        }

        /// <summary>
        /// Each line is id:company:apiId:countryCode:password, and the id fills Id, CustomerNo and
        /// ShopNo alike.
        /// </summary>
        public void LoadNewClientShops()
        {
            var till = FileHandler.ReadTillConfigFile();
            ClientShops.Clear();
            foreach (var shopLine in till)
            {
                var line = shopLine.Split(new char[] { ':' });
                Shop sh = new Shop();

                sh.Id = int.Parse(line[0]);
                // The first id above Main.tillLicenses ends loading entirely, and that shop is not
                // added.
                if (sh.Id > Main.tillLicenses) return;
                sh.CustomerNo = int.Parse(line[0]);
                sh.ShopNo = int.Parse(line[0]);
                sh.ECRNo = 1;

                sh.Company = line[1];
                sh.API_Id = line[2];
                sh.CountryCode = line[3];
                sh.Password = line[4];
                ClientShops.Add(sh);
                // Without a license only the first line's shop is loaded.
                if(!Main.hasLicense) return;
                
            }
        }
    }
}
