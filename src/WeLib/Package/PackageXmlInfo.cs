/*
 * Stores one solidified package's configuration as separate text columns for the package, flows,
 * scenes, behaviors, guides, environment resources and components, plus all roles. A row points to
 * its package only through PackageNo; the package service finds rows by that number and turns a
 * whole row into a model via JSON.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Package
{
    /// <summary>
    /// 方案包固化后的配置XML
    /// </summary>
    [Table("PackageXml")]
    public class PackageXmlInfo : Entity
    {
        /// <summary>
        /// 方案包编号
        /// </summary>
        [StringLength(128)]
        public string PackageNo { get; set; }

        public string PackageXml { get; set; }

        public string FlowXml { get; set; }

        public string SceneXml { get; set; }

        public string BehaviorXml { get; set; }

        public string GuideXml { get; set; }

        public string EnvironResourceXml { get; set; }

        public string ComponentXml { get; set; }

        /// <summary>
        /// 全部角色
        /// </summary>
        public string AllRoles { get; set; }
    }
}
