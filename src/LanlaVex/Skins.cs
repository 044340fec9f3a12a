/*
 * Holds the cosmetic catalogue as a Unity asset: three lists of rings, middles and dice, where
 * each entry pairs an id, name and price with its sprite or prefab. InsertMudels builds the lists
 * from the serialized source arrays, and ConvertToJson writes them out as one flat typed list. At
 * runtime, InsertServerData overwrites ids, names and prices by position with the server's list.
 * It must run before the Get lookups, because those search by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace LanlaVex
{
    [CreateAssetMenu(menuName = "SO/PieceSkins")]
    public class Skins : ScriptableObject
    {
        /// <summary>
        /// These arrays are read only by InsertMudels, and their order sets the starting ids.
        /// </summary>
        [SerializeField] Sprite[] _middles;
        [SerializeField] Sprite[] _rings;
        [SerializeField] GameObject[] _dices;
        /// <summary>
        /// This is the middle sprite returned for id -1.
        /// </summary>
        [SerializeField] Sprite robot;

        public List<Ring> rings;
        public List<Middle> middles;
        public List<Dice> dices;


        /// Edtor Script
        [SerializeField] void InsertMudels()
        {
           
            // Clearing first lets the method be run again: each run rebuilds the lists instead of
            // appending duplicates.
            middles.Clear();
            rings.Clear();
            dices.Clear();

            // Ids start at 1 for each kind and count up in array order. Three middle sprites
            // become ids 1, 2 and 3, named middle#1 to middle#3, all priced 150.
            int ring = 1;
            int middle = 1;
            int dice = 1;

            foreach (Sprite mid in _middles)
            {
                middles.Add(new Middle() { sprite = mid, id = middle,price=150,name= $"middle#{middle}" });
                middle++;
            }
            foreach (Sprite ringSprite in _rings)
            {
                rings.Add(new Ring() { sprite = ringSprite, id = ring,price=150,name = $"ring#{ring}" });
                ring++;
            }
            foreach (GameObject content in _dices)
            {
                dices.Add(new Dice() { content = content, id = dice,price=150,name= $"dice#{dice}" });
                dice++;
            }
        }

        [SerializeField]
        private void ConvertToJson()
        {
            // Rings, then middles, then dice are flattened into one list. The type field tells the
            // kinds apart, since the same id appears in every kind.
            var shopData = new List<ShopDataJson>();
            foreach (var ring in rings)
            {
                shopData.Add(new ShopDataJson()
                {
                    name = ring.name,
                    price = ring.price,
                    id = ring.id,
                    type = NakamaShopManager.ItemType.PieceRing,
                });
            }
            foreach (var middle in middles)
            {
                shopData.Add(new ShopDataJson()
                {
                    name = middle.name,
                    price = middle.price,
                    id = middle.id,
                    type = NakamaShopManager.ItemType.PieceMiddle,
                });
            }
            foreach (var dice in dices)
            {
                shopData.Add(new ShopDataJson()
                {
                    name = dice.name,
                    price = dice.price,
                    id = dice.id,
                    type = NakamaShopManager.ItemType.Dice,
                });

            }

            // Each run overwrites Shop.txt in the project's data folder, and the path is logged so
            // the file can be found.
            File.WriteAllText(Application.dataPath + "/Shop.txt", Newtonsoft.Json.JsonConvert.SerializeObject(shopData));
            Debug.Log(Application.dataPath + "/Shop.txt");
            Debug.Log("Done");


        }
        //End Editor Scipt

        public void InsertServerData(List<NakamaShopManager.ShopItem> result)
        {
            // Each kind keeps its own cursor, so the n-th server item of a kind overwrites the
            // n-th local entry, while sprites and prefabs stay in place. For a result of ring 7,
            // dice 3, ring 9, rings[0] gets id 7, rings[1] gets id 9 and dices[0] gets id 3.
            int ringIndex = 0;
            int middleIndex = 0;
            int diceIndex = 0;
            foreach (var res in result)
            {
                if (res.type == NakamaShopManager.ItemType.PieceRing)
                {
                    // Server items beyond the local count of a kind are dropped, and local entries
                    // past the server count keep their old values.
                    if (ringIndex < rings.Count)
                    {
                        rings[ringIndex].id = res.id;
                        rings[ringIndex].price = res.price;
                        rings[ringIndex].name = res.name;
                        ringIndex++;
  
                    }
                }
                else
                if (res.type == NakamaShopManager.ItemType.PieceMiddle)
                {
                    if(middleIndex < middles.Count)
                    {
                        middles[middleIndex].id = res.id;
                        middles[middleIndex].price = res.price;
                        middles[middleIndex].name = res.name;
                        middleIndex++;
                    }
                }
                else
                if(diceIndex< dices.Count)
                {
                    dices[diceIndex].id = res.id;
                    dices[diceIndex].price = res.price;
                    dices[diceIndex].name = res.name;
                    diceIndex++;
                }
            }
        }

        /// <summary>
        /// Find returns null when no entry has the id, so an unknown id throws on the .sprite
        /// access.
        /// </summary>
        public Sprite GetRing(int id)
        {
            return rings.Find(p => p.id == id).sprite;
        }
        public Sprite GetMiddle(int id)
        {
            //specific for robot
            if (id == -1)
            {
                return robot;
            }
            return middles.Find(p => p.id == id).sprite;
        }
        public GameObject GetDice(int id)
        {
            return dices.Find(p => p.id == id).content;
        }

    }

    [Serializable]
    public class Ring
    {
        public int id;
        public string name;
        public int price;
        public Sprite sprite;
    }
    [Serializable]
    public class Middle
    {
        public int id;
        public string name;

        public int price;
        public Sprite sprite;
    }
    [Serializable]
    public class Dice
    {
        public int id;
        public string name;

        public int price;
        public GameObject content;
    }

    [Serializable]
    public class ShopDataJson
    {
        public int id;
        public string name;
        public int price;
        public NakamaShopManager.ItemType type;

    }
}
