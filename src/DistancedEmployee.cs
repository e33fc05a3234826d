using System;

/// <summary>
/// Дистанция у юнита
/// </summary>
public class DistancedEmployee : IComparable<DistancedEmployee>
{
    /// <summary>
    /// Ссылка на сотрудника
    /// </summary>
    public Employee Employee;

    /// <summary>
    /// Значение растояния сотрудника
    /// </summary>
    public float Distance;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="employee">Сотрудник</param>
    /// <param name="distance">Значение растояния сотрудника</param>
    public DistancedEmployee(Employee employee, float distance)
    {
        Employee = employee;
        Distance = distance;
    }

    /// <summary>
    /// Метод для сравнения дистанции
    /// </summary>
    /// <param name="other">Объект для сравнения</param>
    /// <returns>Индекс</returns>
    public int CompareTo(DistancedEmployee other)
    {
        // The operands are reversed, so the natural order is descending by distance. Callers that
        // want nearest first must reverse the sorted list.
        return other.Distance.CompareTo(Distance);
    }
}
