/*
 * Keeps one daily local sale from a fixed sale tier present in the player's dynamic model and the
 * sales warehouse. The chosen sale index and its start day live in PlayerPrefs. When nothing is
 * stored, or a full day has passed since the start, the index moves on to the next sale in the
 * tier. The chosen sale is copied from static data into a new dynamic record lasting one day and
 * registered, after which the task completes.
 */
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.inapp;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;


namespace zaltanix.idlechoco
{
    public class TaskCreateLocalSale : Task
    {
        public const string LOCAL_SALE_TIER_ID = "CATS_SALE_TIER_2";

        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private zaltanix.json.IJsonSystem _jsonSystem;

        [Inject] private IWarehouse<ISale> _salesWarehouse;

        private const string KEY_LAST_SALE_INDEX = "LastSaleIndex";
        /// <summary>
        /// Index into the tier's sales list of the current local sale; -1 when nothing is stored
        /// yet.
        /// </summary>
        public static int lastSaleIndex
        {
            get { return PlayerPrefs.GetInt(KEY_LAST_SALE_INDEX, -1); }
            set { PlayerPrefs.SetInt(KEY_LAST_SALE_INDEX, value); }
        }

        private const string KEY_LAST_SALE_START_DATE = "LastSaleStartDate";
        /// <summary>
        /// Start day of the current local sale as an int timestamp; -1 when nothing is stored yet.
        /// </summary>
        public static int lastSaleStartDate
        {
            get { return PlayerPrefs.GetInt(KEY_LAST_SALE_START_DATE, -1); }
            set { PlayerPrefs.SetInt(KEY_LAST_SALE_START_DATE, value); }
        }

        /// <summary>
        /// Advances the stored index cyclically and restarts the day: with 3 sales, -1 becomes 0
        /// and 2 wraps to 0. The sales list must not be empty, since the modulo divides by its
        /// length.
        /// </summary>
        public static void SetNewSale(SaleTierStaticModel saleTierStaticModel, DateTime currentDate)
        {
            lastSaleIndex = (lastSaleIndex + 1) % saleTierStaticModel.sales.Length;
            // Only the calendar date is kept, so a sale always starts at the day boundary of
            // currentDate.
            lastSaleStartDate = currentDate.Date.ToTimestamp();
        }

        protected override void DoStart()
        {
            SaleTierStaticModel salesTierModel = _gameStaticModel.GetSaleTier(LOCAL_SALE_TIER_ID);
            // Without a tier or its sales there is nothing to pick, and the task completes without
            // touching storage.
            if (salesTierModel == null || salesTierModel.sales == null || salesTierModel.sales.Length == 0)
            {
                Complete();
                return;
            }

            // These locals shadow the stored properties and are read again after each SetNewSale.
            int lastSaleIndex = TaskCreateLocalSale.lastSaleIndex;
            int lastSaleStartDate = TaskCreateLocalSale.lastSaleStartDate;

            bool needsNewSale = false;
            DateTime currentServerTime = _serverTimeController.GetServerTime();
            if (lastSaleStartDate < 0 || lastSaleIndex < 0)
                needsNewSale = true;
            else
            {
                DateTime lastSaleStartDateObj = lastSaleStartDate.ToDate().Date; //date without exact time
                // Example: a sale started on a given day ends at the next midnight, so a check at
                // 23:59 of the start day keeps it, and any later time rotates to the next sale.
                DateTime lastSaleEndDateObj = lastSaleStartDateObj.AddDays(1);
                if (currentServerTime >= lastSaleEndDateObj)
                    needsNewSale = true;
            }

            // Also moves on when the stored index is past a shortened sales list or the current
            // sale already exists, at most once round the tier when every sale in it already exists.
            int salesTried = 0;
            while ((needsNewSale || (lastSaleIndex >= salesTierModel.sales.Length || _gameDynamicModel.GetSale(salesTierModel.sales[lastSaleIndex]) != null)) && salesTried++ <= salesTierModel.sales.Length)
            {
                SetNewSale(salesTierModel, currentServerTime);
                lastSaleIndex = TaskCreateLocalSale.lastSaleIndex;
                lastSaleStartDate = TaskCreateLocalSale.lastSaleStartDate;
                needsNewSale = false;
            }

            string saleId = salesTierModel.sales[lastSaleIndex];
            // After the loop this test is only true when every sale in the tier already exists, so
            // normally a new sale is created below.
            if (_gameDynamicModel.GetSale(saleId) != null)
            {
                Complete();
                return;
            }

            SaleStaticModel localSaleStaticModel = _gameStaticModel.GetSale(saleId);

            // Id, in-app and description come from static data; if the sale is missing there, the
            // record gets id "-" and no other copied fields.
            SaleDynamicModel saleDynamicModel = new SaleDynamicModel();
            if (localSaleStaticModel != null)
            {
                saleDynamicModel.id = localSaleStaticModel.id;
                saleDynamicModel.in_app = localSaleStaticModel.in_app;
                saleDynamicModel.sale_description = localSaleStaticModel.sale_description;
            }
            else
                saleDynamicModel.id = "-";


            // The sale runs from the stored start day to one day later, not from the current time.
            saleDynamicModel.start_time = lastSaleStartDate;
            DateTime saleEndDate = saleDynamicModel.start_time.ToDate().AddDays(1);
            saleDynamicModel.end_time = saleEndDate.ToTimestamp();

            // The GetSale check above keeps a real id new; a "-" placeholder from an earlier run is
            // replaced.
            _gameDynamicModel.sales[saleDynamicModel.id] = saleDynamicModel;

            Sale sale = new Sale();
            sale.AssociateWith(saleDynamicModel);
            // The same id keys both the dynamic sales dictionary and the warehouse registration.
            _salesWarehouse.RegisterAndResolve(saleDynamicModel.id, sale);

            Complete();
        }        
    }
}
