/*
 * Defines data access for incidents, adding one method that deletes an incident together with its
 * associations by id.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IIncidentProvider : IBaseProvider<Incident>, IDisposable
    {
        void DeleteIncidentWithAssociations(int id);
    }
}
