/*
 * Joins temporary pallet movements with their movement-type attributes, producing one flat record
 * per matching movement and type.
 */
using DatabaseCore.Dao.Interface;
using DatabaseCore.Dto;
using DatabaseCore.Dto.Movement;


using System;
using System.Collections.Generic;
using System.Linq;


using ElbetroData.Dao;

namespace DatabaseCore.Dao
{
    public class ProductMovementDaocs
    {
        public List<TransectionWithMoveType> getMoveTypeByPalletIds(List<decimal> PalletIds)
        {
            using var context = new ExportDBEntities();
            var transections = new List<TransectionWithMoveType>();

            var movs = context.ProductMovementTemp.Where(move => PalletIds.Contains(move.PalletDetailID)).ToList();

            var movDao = new MovementTypeDao();
            // Type codes are passed in as found on the movements, so repeated codes appear
            // repeatedly in the array.
            var moveTypes = movDao.getMoveTypeByPallet(movs.Select(m => m.MovementType).ToArray());
            // Movements whose type has no returned match are dropped: pallets 1 and 2 with types A
            // and B, where only A is returned, yield one entry for pallet 1.
            foreach (var mov in movs)
            {
                foreach (var moveType in moveTypes)
                {
                    if (mov.MovementType == moveType.mmovtype)
                    {
                        transections.Add(new TransectionWithMoveType { 
                            MoveType = moveType.mmovtype,
                            MReverse = moveType.mreverse,
                            MSubCate = moveType.mmovsubcate,
                            PalletId = mov.PalletDetailID
                        });
                    }
                }
            }

            return transections;

        }
    }
}
