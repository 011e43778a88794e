public class EquipmentOnSale
{
}
